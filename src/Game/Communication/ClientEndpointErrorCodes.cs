/*
 * Static lookup from server endpoint names to the action type of each one. It covers login, dice
 * throws, building, purchases, minigames, jail fines, oplogs, settings, in-app purchase steps,
 * friend invites and video rewards.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication.Server;

namespace BoardKings.Game.Communication
{
	public static class ClientEndpointErrorCodes
	{
		/// <summary>
		/// Keys must be distinct, or the static initializer throws when the class is first used.
		/// Indexing with an endpoint that is not listed throws KeyNotFoundException, while
		/// TryGetValue returns false. IAP_VALIDATE maps to IAPEndTransaction.
		/// </summary>
		public static readonly Dictionary<string, ServerActionType> Map = new Dictionary<string, ServerActionType>
		{
			{ServerEndpointsConsts.LOGIN, ServerActionType.Login},
			{ServerEndpointsConsts.THROW_DICE, ServerActionType.ThrowDice},
			{ServerEndpointsConsts.BUILD, ServerActionType.Build},
			{ServerEndpointsConsts.BUY_LANDING_QUEST, ServerActionType.BuyLandingQuest},
			{ServerEndpointsConsts.GO_TO_OTHER_BOARD, ServerActionType.GoToOtherBoard},
			{ServerEndpointsConsts.REMOTE_THROW_DICE, ServerActionType.RemoteThrowDice},
			{ServerEndpointsConsts.PAY_JAIL_FINE, ServerActionType.PayJailFine},
			{ServerEndpointsConsts.BUY_GATCHA, ServerActionType.BuyGatcha},
			{ServerEndpointsConsts.LEADERBOARD, ServerActionType.Leaderboard},
			{ServerEndpointsConsts.PURCHASE_SHOP_ITEM, ServerActionType.PurchaseShopItem},
			{ServerEndpointsConsts.CHANGE_APPEARANCE, ServerActionType.ChangeAppearance},
			{ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT, ServerActionType.PiggyBankMinigameResult},
			{ServerEndpointsConsts.CARROT_KING_MINIGAME, ServerActionType.CarrotKingMinigame},
			{ServerEndpointsConsts.COLLECT_JAIL_FINE, ServerActionType.CollectJailFine},
			{ServerEndpointsConsts.GET_GATCHA_STATE, ServerActionType.GetGatchaState},
			{ServerEndpointsConsts.GET_MISSING_OPLOGS, ServerActionType.GetMissingOplogs},
			{ServerEndpointsConsts.UPDATE_SETTINGS, ServerActionType.UpdateSettings},
			{ServerEndpointsConsts.IAP_START_TRANSACTION, ServerActionType.IAPStartTransaction},
			{ServerEndpointsConsts.IAP_CANCEL_TRANSACTION, ServerActionType.IAPCancelTransaction},
			{ServerEndpointsConsts.IAP_VALIDATE, ServerActionType.IAPEndTransaction},
			{ServerEndpointsConsts.INVITE_ALL_FRIENDS, ServerActionType.InviteAllFriends},
			{ServerEndpointsConsts.CLAIM_VIDEO_REWARD, ServerActionType.ClaimAdVideoReward},
		};
	}
}
