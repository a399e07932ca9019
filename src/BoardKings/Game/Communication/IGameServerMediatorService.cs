/*
 * Declares the game's calls to the game server, from login and full updates through dice,
 * buildings, jail, purchases, store billing, themes, tournaments, landmarks, friends, missions and
 * stickers. Calls that expect an answer return a promise of a typed response, while several return
 * void. Two promise libraries appear, strange's IPromise and RSG's, so a caller must chain with
 * the library its call returns. A ResponseReceived event and a queue flag are exposed as well.
 */
using System;
using BoardKings.Appsflyer.Communication;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.Gatcha.Communication;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Popup.Communication;
using BoardKings.GUI.Shop;
using BoardKings.GameSettings.Communications;
using BoardKings.GUI.Invite.Communication;
using BoardKings.Landmarks;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.MissonQuest.Communication;
using BoardKings.PartyMode.Communication;
using BoardKings.Police.Communication;
using BoardKings.Steal.Communication;
using BoardKings.StickerSystem.Communication;
using BoardKings.Themes.Communication;
using BoardKings.Tournament.Communication;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Communication;
using BK.FriendConnector;
using Police.Communication;
using strange.extensions.promise.api;

namespace BoardKings.Game.Communication
{
    /// <summary>
    /// The game's requests to the game server (see GameServerMediatorService).
    /// </summary>
    public interface IGameServerMediatorService
    {
        /// <summary>
        /// Handlers receive the response as the base response type.
        /// </summary>
        event Action<BaseServerResponse> ResponseReceived;

        /// <summary>
        /// True when requests are waiting in the queue.
        /// </summary>
        bool HasRequestsInQueue { get; }

        /// <summary>
        /// Login uses strange's promise type, as a handful of calls here do; most use RSG's.
        /// </summary>
        IPromise<ServerResponseLogin> RequestLogin(RequestLoginData requestLoginData);

        RSG.IPromise<BaseServerResponse> RequestFullUpdate();

        /// <summary>
        /// No return value, so a caller has nothing to chain on.
        /// </summary>
        void RequestThrowDice();

        /// <summary>
        /// gemsUsed is zero unless a caller passes a value.
        /// </summary>
        void RequestBuildingUpgrade(BuildingUpgradeData buildingUpgradeData, bool isFiredFromQuestMenu, int gemsUsed = 0);

        RSG.IPromise<ServerResponseLandingQuestPurchase> RequestLandingQuestPurchase();

        /// <summary>
        /// The building index is a short here, while the landmark calls take a byte.
        /// </summary>
        RSG.IPromise<ServerResponseStartQuickRecovery> RequestStartQuickRecoveryQuest(short buildingIndexToUpgrade);

        void RequestGoToBoard(RequestGoToBoardData requestGoToBoardData);

        void RequestAttackThrowDice();

        void RequestPayJailFine();

        RSG.IPromise<ServerResponseChooseJailAction> RequestChooseJailAction(JailActionType actionType);

        IPromise<ServerResponseCollectJailFine> RequestCollectJailFine();

        /// <summary>
        /// Takes the price the caller expects to pay, as RequestBuyQuestItems does.
        /// </summary>
        RSG.IPromise<ServerResponseBuyPoliceRefreshOffer> BuyPoliceRefreshOffer(int expectedPrice);

        void RequestLeaderboard(LeaderBoardType leaderBoardType);

        /// <summary>
        /// Purchases by item id with a source of Store, Popup or Promotion; no promise is returned.
        /// </summary>
        void RequestPurchaseItem(string itemId, PurchaseItemSourceType purchaseSourceType);

        /// <summary>
        /// The three billing calls start, validate and cancel a store transaction; validation takes
        /// the receipt, its signature and the transaction id.
        /// </summary>
        RSG.IPromise<BoardKings.Billing.Communication.ServerResponseStartTransaction> RequestStartIAPTransaction(string jellyPackageID);

        RSG.IPromise<BoardKings.Billing.Communication.ServerResponseValidate> RequestValidateIAPTransaction(string receiptData, string transactionId, string receiptSignature);

        RSG.IPromise<BoardKings.Billing.Communication.ServerResponseCancelTransaction> RequestCancelIAPTransaction(string transactionId);

        void RequestPiggyBankMiniGameResult(float miniGameResultPercent);

        /// <summary>
        /// The steal index is a byte, so it ranges from 0 to 255.
        /// </summary>
        IPromise<ServerResponseSteal> RequestStealFromKing(byte stealIndex);

        RSG.IPromise<ServerResponseGatchaState> RequestGatchaState();

        RSG.IPromise<ServerResponseBuyGatcha> RequestBuyGatcha(string buyToken);

        IPromise<ServerResponseUpdateSettings> RequestUpdateSettings(bool pushEnabled);

        IPromise<ServerResponseInviteAllFriends> RequestInviteAllFriends();

        RSG.IPromise<ServerResponseUnlockTheme> RequestUnlockTheme(int themeId);

        RSG.IPromise<ServerResponseRefreshThemeSelection> RequestRefreshThemeSelection();

        /// <summary>
        /// Each id is nullable, so a call may pass null for any of the three.
        /// </summary>
        RSG.IPromise<ServerResponseChangeAppearance> RequestChangeAppearance(int? avatarId, int? boardThemeId, int? diceId);

        RSG.IPromise GetTwitterShareRewards();

        IPromise<ServerResponseSetAttributionData> SendAttributionData(string appsflyerId, string rawConversionData);

        /// <summary>
        /// cheatForceReward is false unless a caller passes true.
        /// </summary>
        IPromise<ServerResponseVideoReward> GetVideoRewards(RewardVideoSequenceTriggerType trigger, bool cheatForceReward = false);

        RSG.IPromise<ServerResponsePromotionalPopups> PromotionalPopupSetup();

        RSG.IPromise<BaseServerResponse> SendPlayerTermsOfUseDecision(TermsOfUseStatusType status, string termsOfUseVersion);

        RSG.IPromise<ServerResponseTournamentPrizes> RequestTournamentPrizes(string tournamentId);

        RSG.IPromise<ServerResponseCollectTournamentPrize> CollectTournamentPrize(string tournamentId);

        RSG.IPromise<ServerResponseTournamentLeaderboard> RequestTournamentLeaderboard(string tournamentId);

        RSG.IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems(int expectedPrice);

        RSG.IPromise<ServerResponseLayoutTransition> RequestLayoutTransition();

        /// <summary>
        /// Every argument after the game type is nullable, so a call may pass null for any of them.
        /// </summary>
        RSG.IPromise<ServerResponseLayoutGameOperation> RequestLayoutGameOperation(LayoutGameType gameType, int? selectionIndex, float? hitPosition, bool? isHigh);

        RSG.IPromise<ServerResponseBuyLandmark> BuyLandmark(int landmarkId);

        /// <summary>
        /// Placing and removing both take a landmark id and a byte building index.
        /// </summary>
        RSG.IPromise<ServerResponsePlaceLandmark> PlaceLandmark(int landmarkId, byte buildingIndex);

        RSG.IPromise<ServerResponseRemoveLandmark> RemoveLandmark(int landmarkId, byte buildingIndex);

        RSG.IPromise<ServerResponseAutoPlaceLandmarks> AutoPlaceLandmarks();

        RSG.IPromise<ServerResponseCollectLandmarkReward> CollectLandmarkReward(int landmarkId);

        RSG.IPromise<ServerResponseSelectUpgradePerk> SelectUpgradePerk(string buyToken);

        RSG.IPromise<ServerResponseStartParty> StartParty();

        /// <summary>
        /// Starts a coroutine; nothing is returned to chain on.
        /// </summary>
        void StartResourceClaimedSyncCoroutine();

        void CollectBunniesResources(BKResource resourcesCollected, CollectBunniesResourcesType resourcesType);

        RSG.IPromise<ServerResponseListFriendshipInvites> RequestFriendshipInvites();

        RSG.IPromise<ServerResponseListFriends> RequestListFriends();

        RSG.IPromise<ServerResponseApproveFriendRequest> ApproveFriendRequest(string playerId);

        RSG.IPromise<ServerResponseIgnoreFriendRequest> IgnoreFriendRequest(string playerId);

        RSG.IPromise<ServerResponseBlockPlayer> RequestBlockFriend(string playerId);

        RSG.IPromise<ServerResponseAddFriend> RequestAddFriend(string playerId);

        /// <summary>
        /// Friends are looked up by friend code here, while the other friend calls take a player
        /// id.
        /// </summary>
        RSG.IPromise<ServerResponseSearchFriend> RequestSearchFriend(string friendCode);

        RSG.IPromise<ServerResponseClaimFriendPrize> RequestClaimFriendPrize(string prizeId);

        RSG.IPromise<ServerResponseMissionsLogin> MissionsLogin();

        RSG.IPromise<ServerResponseSpinMissionWheel> RequestSpinMissionWheel();

        void MissionsEndedAcknowlege();

        RSG.IPromise<ServerResponseCollectiblesLogin> StickerBookLogin();

        /// <summary>
        /// missionEnergy is nullable, so it may be left null while the resources are set.
        /// </summary>
        RSG.IPromise<BaseServerResponse> SetPlayerResources(PlayerResourcesFieldModel resources, int? missionEnergy);
    }
}
