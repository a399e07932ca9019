/*
 * Drives the tournament campaign popup and records what the player looked at during each open for
 * analytics. OnRegister subscribes to the view's open, close and toggle signals and to sub-view
 * notifications, then initializes the view; OnRemove drops the same listeners. Opening resets the
 * counters, shows and sets up the view and counts it; toggles and sub-view signals add to the
 * counters. Closing from any view except prize collection hides the panel and sends one session
 * event. Closing from prize collection marks the prize claimed and dispatches a close request
 * instead.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;
using BoardKings.GUI.Tournament.Signals;
using BoardKings.Tournament;
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.Tournament
{
    public class TournamentCampaignUIMediator : BaseMediator<TournamentCampaignUIView>
    {
        /// <summary>
        /// Per-open counters, zeroed in OnOpen. Both Completed and PrizeCollect views add to
        /// _completedViewCount.
        /// </summary>
        private int _completedViewCount;
        private int _currentViewCount;
        private int _futureViewCount;
        private int _informationViews;
        private int _fullResultViews;
        /// <summary>
        /// Set when the popup is closed from the PrizeCollect view and reported as the claimed flag
        /// of the next panel event, unless a reopen resets it first.
        /// </summary>
        private bool _isClaimed;

        [Inject] public RequestCloseTournamentCampaignUISignal RequestCloseTournamentCampaignUISignal { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public UIPanelClosedSignal UIPanelClosedSignal { get; private set; }
        [Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
        [Inject] public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            TournamentSubViewShownSignal.AddListener(OnTournamentSubViewShown);
            MediatedView.CloseRequestedSignal.AddListener(OnClose);
            MediatedView.OpenRequestedSignal.AddListener(OnOpen);
            MediatedView.ToggleButtonPressedSignal.AddListener(OnTogglePressed);
            // Runs after the listeners are attached, using the service's visual configuration.
            MediatedView.Initialize(TournamentCampaignService.TournamentVisualConfiguration);
        }

        public override void OnRemove()
        {
            TournamentSubViewShownSignal.RemoveListener(OnTournamentSubViewShown);
            MediatedView.CloseRequestedSignal.RemoveListener(OnClose);
            MediatedView.OpenRequestedSignal.RemoveListener(OnOpen);
            MediatedView.ToggleButtonPressedSignal.RemoveListener(OnTogglePressed);

            // Listeners are removed before the base teardown, mirroring OnRegister's order.
            base.OnRemove();
        }

        private void OnOpen(TournamentCampaignViewType viewType)
        {
            // Reset comes before RecordViewCount, so the view type opened with counts as 1. For
            // example, opening on Current, toggling to Future, then back to Current gives current
            // 2 and future 1.
            ResetAnalitycsStatistics();

            SFXManager.Play("OpenPopup");

            UIPanelOpenedSignal.Dispatch(UIPanelType.TournamentCampaignUI);
            MediatedView.gameObject.SafeSetActive(true);
            MediatedView.SetUpView(viewType, TournamentCampaignService);

            RecordViewCount(viewType);
        }

        private void OnClose(TournamentCampaignViewType viewType)
        {
            // The PrizeCollect branch neither hides the view nor sends analytics; it only flags
            // the claim and forwards the view type on RequestCloseTournamentCampaignUISignal.
            if (viewType != TournamentCampaignViewType.PrizeCollect)
            {
                SFXManager.Play("TapClick");
                SFXManager.Play("ClosePopup");

                // The view is hidden and the analytics event is sent before the panel-closed
                // signal goes out.
                MediatedView.gameObject.SafeSetActive(false);
                SendPanelAnalytics();
                UIPanelClosedSignal.Dispatch(UIPanelType.TournamentCampaignUI);
            }
            else
            {
                _isClaimed = true;
                RequestCloseTournamentCampaignUISignal.Dispatch(viewType);
            }
        }

        private void OnTogglePressed(TournamentCampaignViewType viewType)
        {
            SFXManager.Play("TapClick");
            // Toggling rebuilds the view for the new type without resetting counters or
            // dispatching the panel-opened signal.
            MediatedView.SetUpView(viewType, TournamentCampaignService);
            RecordViewCount(viewType);
        }

        private void SendPanelAnalytics()
        {
            var activeTournamentService = TournamentCampaignService.ActiveTournamentService;
            var completedTournamentService = TournamentCampaignService.CompletedTournamentService;

            var hasFutureTournament = TournamentCampaignService.FutureTournamentState != null;
            var hasCompletedTournament = completedTournamentService != null;

            var sessionEvent = new BKAnalyticsEventTournamentPanel(_completedViewCount, _fullResultViews,
                _futureViewCount, _currentViewCount, _informationViews, _isClaimed, 
                hasCompletedTournament, hasFutureTournament);

            // Current-tournament fields are filled only while the active tournament has time left;
            // otherwise the event keeps their defaults.
            if (activeTournamentService != null && activeTournamentService.RemainingTimeInSeconds > 0)
            {
                // An empty leaderboard id is sent as null.
                sessionEvent.CurrentTournamentLeaderboardID = activeTournamentService.LeaderboardId.IsNullOrEmpty()? null : activeTournamentService.LeaderboardId;
                var player = GetPlayerInLeaderboard(activeTournamentService);
                if (player != null)
                {
                    sessionEvent.CurrentTournamentRank = player.Position;
                    sessionEvent.CurrentTournamentTier = GetPrizeTierNameById(activeTournamentService, player);
                }
            }

            if (hasCompletedTournament)
            {
                sessionEvent.PreviousTournamentID = completedTournamentService.TrialId;
                sessionEvent.PreviousTournamentLeaderBoardID = completedTournamentService.LeaderboardId.IsNullOrEmpty() ? null : completedTournamentService.LeaderboardId;
                var player = GetPlayerInLeaderboard(completedTournamentService);
                if (player != null)
                {
                    sessionEvent.PreviousTournamentRank = player.Position;
                    // The score is cast to int for the event.
                    sessionEvent.PreviousTournamentPoints = (int)player.TournamentScore;
                    sessionEvent.PreviousTournamentTier = GetPrizeTierNameById(completedTournamentService, player);
                }
            }

            BKAnalyticsManager.SendSessionEvent(sessionEvent);
        }

        /// <summary>
        /// Returns the local player's entry only when it exists and the leaderboard has more than
        /// one entry. A leaderboard holding just one player yields null, so rank and tier are left
        /// unset.
        /// </summary>
        private LeaderboardPlayer GetPlayerInLeaderboard(TournamentService service)
        {
            var player = service.GetLeaderboardPlayerById(PlayerModel.PublicPlayerId);
            var isValidPlayer = player != null && !service.Leaderboard.IsNullOrEmpty() && service.Leaderboard.Count > 1;
            return isValidPlayer ? player : null;
        }

        /// <summary>
        /// Tier name is the name of the prize for the player's position, or null when no prize
        /// matches that position.
        /// </summary>
        private string GetPrizeTierNameById(TournamentService service, LeaderboardPlayer player)
        {
            var prize = service.GetPrizeByPosition(player.Position);
            return prize != null ? prize.Name : null;
        }

        /// <summary>
        /// Completed and PrizeCollect both count as completed views; any other type is not counted.
        /// </summary>
        private void RecordViewCount(TournamentCampaignViewType viewType)
        {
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

        /// <summary>
        /// Only FullResults and Info sub-views are counted; the listener stays active from
        /// OnRegister to OnRemove.
        /// </summary>
        private void OnTournamentSubViewShown(TournamentSubViewType viewType)
        {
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

        /// <summary>
        /// Called only from OnOpen, so each open starts a fresh analytics record.
        /// </summary>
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
