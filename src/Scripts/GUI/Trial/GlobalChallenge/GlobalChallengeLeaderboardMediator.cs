/*
 * Drives the global challenge leaderboard popup. It opens and closes the view on the view's
 * signals, loads the leaderboard from the challenge service, and decides who appears in the list
 * and who appears in a separate info row. Tiers with no gift amount are left out of the list, and
 * the current player is never listed in such a tier. When the player is ineligible or sits in that
 * no-reward tier, their entry goes into the info row instead. The one ChallengeService backs both
 * TrialService and TrialData.
 */
using System.Linq;
using Utils.GUI;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Challenge;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Trial.Tournament;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.Trial.GlobalChallenge
{
	public class GlobalChallengeLeaderboardMediator : BaseTrialLeaderboardMediator<GlobalChallengeLeaderboardView>
	{
		[Inject]
		public IChallengeService ChallengeService { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public ICanvasScreenManager CanvasScreenManager { get; private set; }

		public override IPlayerTrialService TrialService
		{
			get { return ChallengeService; }
		}

		public override IPlayerTrialData TrialData
		{
			get { return ChallengeService; }
		}

		public override void OnRegister()
		{
			base.OnRegister();

			MediatedView.OpenRequestedSignal.AddListener(OnOpen);
			MediatedView.CloseRequestedSignal.AddListener(OnClose);
			MediatedView.AdjustUIToScreenSize(CanvasScreenManager);

			// This is unsubscribed in OnRemove; otherwise the service would keep calling a removed
			// mediator.
			ChallengeService.ChallengeTimerTicked += UpdateActiveTournamentTimer;
		}

		public override void OnRemove()
		{
			MediatedView.OpenRequestedSignal.RemoveListener(OnOpen);
			MediatedView.CloseRequestedSignal.RemoveListener(OnClose);
			ChallengeService.ChallengeTimerTicked -= UpdateActiveTournamentTimer;

			// Subscriptions are removed before base.OnRemove runs, the reverse of the order used
			// in OnRegister.
			base.OnRemove();
		}

		protected override void OnViewEnabled()
		{
			base.OnViewEnabled();
			DisplayView();
		}

		protected override void OnBackPressed()
		{
			// Back uses the same close path as the close button, including the sounds and the
			// close analytics event.
			OnClose();
		}

		protected override void DisplayView()
		{
			base.DisplayView();
			MediatedView.ShowLeaderboard();
		}

		protected override void SetLeaderboardData()
		{
			MediatedView.ClearLeaderboard();
			MediatedView.SetLoadingIndicator(true);
			// On success, TryShowLeaderboard rebuilds the list. On failure, the panel is closed
			// and the exception is passed to the trial exception handler.
			ChallengeService.GetLeaderboard(false)
							.Then(() =>
				  {
					  TryShowLeaderboard();
				  })
			.Catch(ex =>
			{
				CloseUIPanelSignal.Dispatch(UIPanelType.GlobalChallengeUI, null);
				TrialExceptionHandler.HandleTrialActionException(ex, null);
			});
		}

		protected override void TryShowLeaderboard()
		{
			SetLeaderboardView(null);

			base.TryShowLeaderboard();

			bool isPlayer = ChallengeService.IsPlayerEligibleForTrial;
			bool isInNoPrizesTier = IsCurrentPlayerInTier(GetNoRewardsTier());
			// Example: an eligible player in a prized tier gets no info row. An ineligible player,
			// or one in the no-reward tier, gets the row filled from their own leaderboard entry.
			bool doShowInfoPlayer = (!isPlayer || isInNoPrizesTier);

			if (doShowInfoPlayer)
			{
				TournamentLeaderboardItemData info = new TournamentLeaderboardItemData
				{
					IsCurrentPlayer = true,
					ItemType = TournamentLeaderboardItemType.Player,
					PlayerData = ChallengeService.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId)
				};
				MediatedView.SetInfoPlayer(info, ProfilePictureProvider, ChallengeService);
			}
			MediatedView.SetInfoPlayerVisibility(doShowInfoPlayer);
		}

		private LeaderboardPositionPrize<GiftingValuablesType> GetNoRewardsTier()
		{
			// The first tier with a null gift amount counts as the no-reward tier. If no tier
			// qualifies, this returns null and IsCurrentPlayerInTier returns false.
			return ChallengeService.Prizes.FirstOrDefault(t => t.GiftValuablesAmount == null);
		}

		private bool IsCurrentPlayerInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData)
		{
			if (tierData == null)
			{
				return false;
			}
			return GetPlayersInTier(tierData).Find(leaderboardPlayer => PlayerModel.PublicPlayerId == leaderboardPlayer.PublicPlayerId) != null;
		}

		protected override bool IsLeaderboardTierValidForAddition(LeaderboardPositionPrize<GiftingValuablesType> tierData)
		{
			return tierData.GiftValuablesAmount != null;
		}

		protected override bool IsLeaderboardItemValidForAddition(LeaderboardPlayer leaderboardPlayer, LeaderboardPositionPrize<GiftingValuablesType> tierData)
		{
			bool isPlayer = PlayerModel.PublicPlayerId == leaderboardPlayer.PublicPlayerId;

			// Only the current player's item in a tier with no gift amount is rejected; every
			// other combination passes.
			return !(isPlayer && tierData.GiftValuablesAmount == null);
		}

		private void OnOpen()
		{
			SFXManager.Play("PopupOpen");
			MediatedView.gameObject.SafeSetActive(true);
			MediatedView.SetCloseButtonInteractive(true);
			SetLeaderboardInfo();
		}

		private void OnClose()
		{
			SFXManager.Play("TapClick");
			SFXManager.Play("PopupClose");
			MediatedView.SetCloseButtonInteractive(false);
			MediatedView.gameObject.SafeSetActive(false);

			SendPanelAnalytics();
		}

		private void SendPanelAnalytics()
		{
			BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventGlobalChallengePanelClose("Challenge_Leaderboard"), false);
		}
	}
}
