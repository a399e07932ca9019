/*
 * Mediates the tournament campaign panel. It wires the view's open, close and toggle signals and
 * switches the view between the completed, current, future and prize-collect tabs through the
 * campaign service. It also tallies per-session view counts. The counters reset on every open and
 * grow as tabs and sub-views are shown. SendPanelAnalytics packs them into one panel event,
 * together with rank, tier and points for the active tournament and the previously completed one.
 * Closing from the prize-collect tab marks the prize as claimed and dispatches
 * RequestCloseTournamentCampaignUISignal instead of closing through the base class.
 */
using BoardKings.Analytics.Events;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.GUI.Trial.Tournament.Signals;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using Utils.GUI;
using MideRel.Extensions;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentCampaignUIMediator : BaseTrialUIMediator<TournamentCampaignUIView>
    {
        [Inject]
        public RequestCloseTournamentCampaignUISignal RequestCloseTournamentCampaignUISignal { get; private set; }

        [Inject]
        public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        /// <summary>
        /// Per-session tab view tallies; a PrizeCollect open is counted as a completed view.
        /// </summary>
        private int _completedViewCount;
        private int _currentViewCount;
        private int _futureViewCount;
        /// <summary>
        /// Counts of Info and FullResults sub-views reported through TournamentSubViewShownSignal.
        /// </summary>
        private int _informationViews;
        private int _fullResultViews;
        /// <summary>
        /// Set only when the panel is closed from the prize-collect tab.
        /// </summary>
        private bool _isClaimed;

        public override void OnRegister()
        {
            base.OnRegister();

            TournamentSubViewShownSignal.AddListener(OnTournamentSubViewShown);
            MediatedView.CloseRequestedSignal.AddListener(OnClose);
            MediatedView.OpenRequestedSignal.AddListener(OnOpen);
            MediatedView.ToggleButtonPressedSignal.AddListener(OnTogglePressed);
            // Visual configuration and screen-size adjustment are applied once at registration,
            // not on each open.
            MediatedView.Initialize(TournamentCampaignService.TrialVisualConfiguration);
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            // Unsubscribes the same four listeners added in OnRegister, before the base teardown
            // runs.
            TournamentSubViewShownSignal.RemoveListener(OnTournamentSubViewShown);
            MediatedView.CloseRequestedSignal.RemoveListener(OnClose);
            MediatedView.OpenRequestedSignal.RemoveListener(OnOpen);
            MediatedView.ToggleButtonPressedSignal.RemoveListener(OnTogglePressed);

            base.OnRemove();
        }

        protected override void OnOpen(object context)
        {
            base.OnOpen(context);

            // Counters restart on each open, so each analytics event covers one panel session.
            ResetAnalitycsStatistics();

            // The context is unboxed as a TournamentCampaignViewType, so callers must pass that
            // enum.
            var viewType = (TournamentCampaignViewType) context;

            UIPanelOpenedSignal.Dispatch(UIPanelType.TournamentCampaignUI);
            MediatedView.SetUpView((TournamentCampaignViewType) context, TournamentCampaignService);
            // The opening tab counts as one view: opening on Current gives _currentViewCount 1
            // before any toggle.
            RecordViewCount(viewType);
            EventService.PublishEvent(BKEventType.TournamentCampaignUIOpened);
        }

        protected override void OnClose(object context)
        {
            var viewType = (TournamentCampaignViewType) context;

            // Normal tabs close through the base class and announce the closed panel. The
            // prize-collect tab instead records the claim and dispatches the close request,
            // without calling base.OnClose or UIPanelClosedSignal here.
            if (viewType != TournamentCampaignViewType.PrizeCollect)
            {
                base.OnClose(viewType);
                UIPanelClosedSignal.Dispatch(UIPanelType.TournamentCampaignUI);
            }
            else
            {
                _isClaimed = true;
                RequestCloseTournamentCampaignUISignal.Dispatch(viewType);
            }
        }

        private void OnTogglePressed(object viewType)
        {
            // Switching tabs re-runs SetUpView on the same view and counts the new tab. For
            // example, opening on Current, toggling to Future and then back to Current gives
            // current 2 and future 1.
            SFXManager.Play("TapClick");
            MediatedView.SetUpView((TournamentCampaignViewType)viewType, TournamentCampaignService);
            RecordViewCount((TournamentCampaignViewType) viewType);
        }

        protected override void SendPanelAnalytics()
        {
            TournamentService activeService = TournamentCampaignService.ActiveTournamentService;
            TournamentService completedService = TournamentCampaignService.CompletedTournamentService;

            // The future and completed presence flags come from the service, whichever tabs were
            // actually viewed.
            bool hasFuture = TournamentCampaignService.FutureTournamentState != null;
            bool hasCompleted = completedService != null;

            var analyticsEvent = new BKAnalyticsEventTournamentPanel(_completedViewCount, _fullResultViews,
                                                                     _futureViewCount, _currentViewCount,
                                                                     _informationViews, _isClaimed, hasCompleted,
                                                                     hasFuture);

            // Active tournament details are reported only while it still has time left; once it
            // ends, those fields stay unset.
            if (activeService != null && activeService.RemainingTimeInSeconds>0)
            {
                // Empty leaderboard ids are normalized to null.
                analyticsEvent.CurrentTournamentLeaderboardID = activeService.LeaderboardId.IsNullOrEmpty() ? null : activeService.LeaderboardId;

                LeaderboardPlayer player = GetPlayerInLeaderboard(activeService);

                if (player != null)
                {
                    analyticsEvent.CurrentTournamentRank = player.Position;
                    analyticsEvent.CurrentTournamentTier = GetPrizeTierNameById(activeService, player);
                }
            }

            if (hasCompleted)
            {
                analyticsEvent.PreviousTournamentID = completedService.TrialId;
                analyticsEvent.PreviousTournamentLeaderBoardID = completedService.LeaderboardId.IsNullOrEmpty() ? null : completedService.LeaderboardId;

                LeaderboardPlayer player = GetPlayerInLeaderboard(completedService);

                if (player != null)
                {
                    analyticsEvent.PreviousTournamentRank = player.Position;
                    // The score is truncated to int for the event.
                    analyticsEvent.PreviousTournamentPoints = (int) player.TournamentScore;
                    analyticsEvent.PreviousTournamentTier = GetPrizeTierNameById(completedService, player);
                }
            }

            BKAnalyticsManager.SendSessionEvent(analyticsEvent, false);
        }

        /// <summary>
        /// Returns the local player only when found and when the leaderboard has at least two
        /// entries. A one-entry leaderboard yields null, so rank and tier stay unset.
        /// </summary>
        private LeaderboardPlayer GetPlayerInLeaderboard(TournamentService service) {
            var player = service.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);

            return player != null && !service.Leaderboard.IsNullOrEmpty() && service.Leaderboard.Count > 1 ? player : null;
        }

        private string GetPrizeTierNameById(TournamentService service, LeaderboardPlayer player)
        {
            // The tier is the name of the prize for the player's position, or null when no prize
            // matches it.
            var playerPrize = service.GetPrizeByPosition(player.Position);

            return playerPrize != null ? playerPrize.Name : null;
        }

        private void RecordViewCount(TournamentCampaignViewType viewType)
        {
            // PrizeCollect shares the completed counter because the view shows the completed
            // tournament content for it. Values not listed leave all counters unchanged.
            switch (viewType)
            {
                case TournamentCampaignViewType.Completed:
                    _completedViewCount++;
                    break;
                case TournamentCampaignViewType.Future:
                    _futureViewCount++;
                    break;
                case TournamentCampaignViewType.Current:
                    _currentViewCount++;
                    break;
                case TournamentCampaignViewType.PrizeCollect:
                    _completedViewCount++;
                    break;
            }
        }

        private void OnTournamentSubViewShown(TournamentSubViewType viewType)
        {
            // Sub-view types other than FullResults and Info are not counted.
            switch (viewType)
            {
                case TournamentSubViewType.FullResults:
                    _fullResultViews++;
                    break;
                case TournamentSubViewType.Info:
                    _informationViews++;
                    break;
            }
        }

        private void ResetAnalitycsStatistics()
        {
            _completedViewCount = 0;
            _currentViewCount = 0;
            _futureViewCount = 0;
            _informationViews = 0;
            _fullResultViews = 0;
            _isClaimed = false;
        }
    }
}
