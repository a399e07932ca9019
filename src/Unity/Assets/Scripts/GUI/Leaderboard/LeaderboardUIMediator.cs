/*
 * Mediates the leaderboard panel. Showing it clears old data, marks lists as loading and
 * dispatches a leaderboard request. Each model update then fills the matching list, capped in
 * length, and clears that list's loading indicator. Leaving the leaderboard side panel reports the
 * player's three places to analytics, and the view's Facebook connect click is forwarded as a
 * signal. Listeners added in OnRegister are removed in OnRemove.
 */
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Audio.SFX;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Signals;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using MideRel.Logs;
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.GUI.Leaderboard
{
    public class LeaderboardUIMediator : strange.extensions.mediation.impl.Mediator
    {
        /// <summary>
        /// Per-type caps on how many rows are handed to the view; longer lists are cut and shorter
        /// ones pass whole.
        /// </summary>
        private const int MAX_FRIEND_LEADERBOARD_DISPLAY_AMOUNT = 100;
        private const int MAX_REGIONAL_LEADERBOARD_DISPLAY_AMOUNT = 100;
        private const int MAX_GLOBAL_LEADERBOARD_DISPLAY_AMOUNT = 100;

        [Inject]
        public ISFXManager SFXManager { get; private set; }
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject]
        public ILeaderboardModel LeaderboardModel { get; set; }

        [Inject]
        public RequestLeaderboardSignal RequestLeaderboardSignal { get; set; }

        [Inject]
        public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }

        [Inject]
        public ConnectToFacebookSignal ConnectToFacebookSignal { get; private set; }

        [Inject]
        public SidePanelContentWillChangeSignal SidePanelContentWillChangeSignal { get; private set; }

        [Inject]
        public ShowLeaderboardPanelSignal ShowLeaderboardPanelSignal { get; set; }

        [Inject]
        public LeaderboardUIView MediatedLeaderboardUIView { get; set; }

        /// <summary>
        /// Runs after injection and gives the view the profile picture provider, which the view
        /// hands to every list provider it builds.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedLeaderboardUIView.Initialize(ProfilePictureProvider);
        }
        public override void OnRegister()
        {
            base.OnRegister();

            LeaderboardModel.LeaderboardModelUpdated.AddListener(OnLeaderboardUpdated);
            ShowLeaderboardPanelSignal.AddListener(ShowPanel);
            SidePanelContentWillChangeSignal.AddListener(OnSidePanelContentChange);
            MediatedLeaderboardUIView.FacebookConnectClicked += OnFacebookConnectClicked;
        }
        public override void OnRemove()
        {
            MediatedLeaderboardUIView.FacebookConnectClicked -= OnFacebookConnectClicked;
            SidePanelContentWillChangeSignal.RemoveListener(OnSidePanelContentChange);
            LeaderboardModel.LeaderboardModelUpdated.RemoveListener(OnLeaderboardUpdated);
            ShowLeaderboardPanelSignal.RemoveListener(ShowPanel);

            base.OnRemove();
        }
        private void ShowPanel()
        {
            SFXManager.Play("OpenPopup");
            LoadLeaderboardItems();
        }
        private void OnHidePanel()
        {
            ReportToAnalytics();
        }
        private void ReportToAnalytics()
        {
            int friendLBPlaceIndex = LeaderboardModel.GetFriendLeaderboardPlayerPlace();
            int globalLBPlaceindex = LeaderboardModel.GetGlobalLeaderboardPlayerPlace();
            int regionalLBPlaceIndex = LeaderboardModel.GetRegionalLeaderboardPlayerPlace();
            var leaderboardAnalyticsEvent = new BKAnalyticsEventLeaderboard(friendLBPlaceIndex, globalLBPlaceindex, regionalLBPlaceIndex);
            BKAnalyticsManager.SendSessionEvent(leaderboardAnalyticsEvent);
        }
        private void OnSidePanelContentChange(SidePanel.SidePanelContentType from, SidePanel.SidePanelContentType to)
        {
            // Only a change away from the leaderboard counts as hiding it; changes between other
            // panels or into the leaderboard are ignored.
            if (from != SidePanel.SidePanelContentType.Leaderboard)
                return;

            OnHidePanel();
        }

        #region Leaderboard Item Decoration

        private void LoadLeaderboardItems()
        {
            // Model and view lists are emptied first, so rows from the previous opening are not
            // shown while the new request is pending.
            LeaderboardModel.ClearLists();
            MediatedLeaderboardUIView.ClearLists();

            // Global and regional always show loading, but friends only when logged in to
            // Facebook; when not logged in, the Facebook rewards panel is made visible below.
            MediatedLeaderboardUIView.ApplyLoadingStateToAll(BKFacebookService.IsLoggedIn);

            // Loading states are set before the request, so an update raised during or after
            // dispatch can clear them without being undone.
            RequestLeaderboardSignal.Dispatch();

            MediatedLeaderboardUIView.SetFacebookRewardsComponentVisibility(!BKFacebookService.IsLoggedIn);
        }
        private void OnLeaderboardUpdated(LeaderBoardType leaderboardType)
        {
            List<Player.BasePlayer> players;
            int displayAmount;

            switch (leaderboardType)
            {
                case LeaderBoardType.Global:
                    players = LeaderboardModel.GlobalLeaderboardList;
                    displayAmount = MAX_GLOBAL_LEADERBOARD_DISPLAY_AMOUNT;
                    break;
                case LeaderBoardType.Regional:
                    players = LeaderboardModel.RegionalLeaderboardList;
                    displayAmount = MAX_REGIONAL_LEADERBOARD_DISPLAY_AMOUNT;
                    break;
                case LeaderBoardType.Friends:
                    players = LeaderboardModel.FriendsLeaderboardList;
                    displayAmount = MAX_FRIEND_LEADERBOARD_DISPLAY_AMOUNT;
                    break;
                default:
                    // An unknown type returns here and leaves every loading indicator unchanged.
                    JellyLogger.Log("Unrecognized leaderboard type !", LogLevelType.Error);
                    return;
            }

            // Take returns at most displayAmount players, or all of them when there are fewer.
            // ToList makes a new list, so the provider built from it does not change with later
            // changes to the model's list.
            List<Player.BasePlayer> result = players.Take(displayAmount).ToList();

            MediatedLeaderboardUIView.LoadLeaderboardItems(result, leaderboardType);
            // Only this type's indicator is turned off; the others stay loading until their own
            // update arrives.
            MediatedLeaderboardUIView.ApplyLoadingState(leaderboardType, false);
        }

        private void OnFacebookConnectClicked()
        {
            ConnectToFacebookSignal.Dispatch();
        }

        #endregion
    }
}
