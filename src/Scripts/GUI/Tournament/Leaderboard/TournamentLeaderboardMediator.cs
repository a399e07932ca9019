/*
 * Runs the tournament leaderboard panel, turning view events and campaign-service data into what
 * the panel shows. Each time the view is enabled, the mediator checks the active tournament. If
 * time remains, it loads leaderboard data and picks the info or leaderboard mode. If time has run
 * out, it asks the service to show prize collection and displays the view only when the service
 * declines. Leaderboard rows are fetched through a promise and flattened into tier headers, each
 * followed by the players placed in that tier. A failed fetch closes the panel. Two flags are
 * shared between these paths: one decides whether the loading indicator stays up, and one makes
 * the very first display show help instead of the leaderboard.
 */
using System;
using System.Linq;
using BoardKings.Back;
using BoardKings.Inventory;
using BoardKings.Player;
using BoardKings.Timing;
using BoardKings.Themes;
using BoardKings.Tournament;
using BoardKings.PlayerTrial.Data;
using BoardKings.Player.Profile;
using BoardKings.Timing.Timer;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIOC;
using BoardKings.Audio.SFX;
using BoardKings.GUI.Tournament.Signals;

using MideRel.Extensions;
using BoardKings.Utils;
using System.Collections.Generic;

namespace BoardKings.GUI.Tournament
{
	public class TournamentLeaderboardMediator : BaseMediator<TournamentLeaderboardView>
	{
        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public ITimerRunner TimerRunner { get; private set; }
        [Inject] public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject] public IInventoryModel InventoryModel { get; set; }
        [Inject] public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }
        [Inject] public IPlayerModel PlayerModel { get; private set; }
        [Inject] public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject] public ISFXManager SFXManager { get; private set; }
        [Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; private set; }
        [Inject] public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }
        [Inject] public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }
        [Inject] public IBackManager BackManager { get; private set; }

        /// <summary>
        /// Reset to false on every enable and set true only once a fetch completes with time
        /// remaining. OnLeaderboardShowRequest reads it to keep the loading indicator up while an
        /// eligible player's data is still pending.
        /// </summary>
        private bool _fetchedLeaderboard;
        /// <summary>
        /// True only when the help had never been shown before. The first SetViewMode consumes it,
        /// so the help appears once.
        /// </summary>
        private bool _isTournamentFirstTime;

        [PostConstruct]
        public void CheckTournamentFirstTime()
        {
            if (!TournamentCampaignService.TournamentCampaignHelpAlreadyShown)
            {
                // The chained assignment sets both the service flag and the local flag to true.
                // The service therefore records the help as shown before the info view has
                // actually displayed.
                TournamentCampaignService.TournamentCampaignHelpAlreadyShown = _isTournamentFirstTime = true;
            }
        }

		public override void OnRegister()
		{
			base.OnRegister();
         
			// Every subscription here has a matching removal in OnRemove, so a removed mediator no
			// longer receives view or timer callbacks.
			MediatedView.OnLeaderboardShowRequest += OnLeaderboardShowRequest;
			MediatedView.OnAnyButtonClicked += OnAnyButtonClicked;
            MediatedView.OnViewEnabled += OnViewEnabled;
            MediatedView.OnViewDisabled += OnViewDisabled;
            MediatedView.OnInfoShown += OnInfoShown;

            TournamentCampaignService.ActiveTournamentTimerUpdated += UpdateActiveTournamentTimer;

            UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
            
            // Initialize must run before SetInfo. Initialize writes the description texts from the
            // visual configuration, and SetInfo then overwrites them with the service's
            // description data when that data is present.
            MediatedView.Initialize(TournamentCampaignService.TournamentVisualConfiguration);
            MediatedView.SetInfo(TournamentCampaignService);
		}

		public override void OnRemove()
		{
			MediatedView.OnLeaderboardShowRequest -= OnLeaderboardShowRequest;
            MediatedView.OnAnyButtonClicked -= OnAnyButtonClicked;
            MediatedView.OnViewEnabled -= OnViewEnabled;
            MediatedView.OnViewDisabled -= OnViewDisabled;
            MediatedView.OnInfoShown -= OnInfoShown;
            TournamentCampaignService.ActiveTournamentTimerUpdated -= UpdateActiveTournamentTimer;
            UIPanelOpenedSignal.RemoveListener(OnUIPanelOpened);
			base.OnRemove();
        }

        private void OnUIPanelOpened(UIPanelType panelType)
        {
            // The info content is rebuilt only when the counter panel opens; every other panel
            // type is ignored.
            if (panelType != UIPanelType.TournamentCounterUI) return;

            MediatedView.SetInfo(TournamentCampaignService);

        }

        private void OnViewEnabled()
        {
            // The back handler lives only while the view is enabled and is unregistered in
            // OnViewDisabled.
            BackManager.RegisterBack(MediatedView, OnBackPressed, false);
            _fetchedLeaderboard = false;

            // If time remains, ShouldDisplayPrizeCollectView has already called DisplayView
            // itself. Otherwise prize collection is attempted, with DisplayView as the fallback.
            if (ShouldDisplayPrizeCollectView())
            {
                TryDisplayPrizeCollectView(DisplayView);
            }
        }

		/// <summary>
		/// This check has a side effect: with time remaining it displays the view and returns
		/// false. For example, RemainingTimeInSeconds = 0 or -5 returns true without displaying
		/// anything.
		/// </summary>
		private bool ShouldDisplayPrizeCollectView()
        {
            if (TournamentCampaignService.ActiveTournamentService.RemainingTimeInSeconds > 0)
            {
                DisplayView();
                return false;
            }
            return true;
        }

        private void TryDisplayPrizeCollectView (Action callback = null)
        {
            TournamentCampaignService
                .TryDisplayPrizeCollectView()
                .Then(willShowPrizeCollect =>
                {
                    // The callback runs only when the service reports that prize collection will
                    // not be shown. The call from TryShowLeaderboard passes no callback, so
                    // nothing further happens there.
                    if (willShowPrizeCollect) return;

                    callback.SafeInvoke();
                });
        }

        private void DisplayView()
        {
            // Data is set before the mode. SetLeaderboardData raises the loading indicator, and
            // ShowLeaderboard's request handler then keeps it or hides it based on eligibility and
            // _fetchedLeaderboard.
            SetLeaderboardData();
            
            SetViewMode();
        }

        private void OnViewDisabled()
        {
            BackManager.UnregisterBack(MediatedView);
        }

        private void OnBackPressed()
        {
            // While info is showing, Back returns to the leaderboard; a second Back closes the
            // campaign panel.
            if (MediatedView.IsInfoShowing)
            {
                MediatedView.GotItButtonClick();
                return;
            }

            CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
        }

        private void OnInfoShown()
        {
            TournamentSubViewShownSignal.Dispatch(TournamentSubViewType.Info);
        }

        private void OnLeaderboardShowRequest()
        {
            // An eligible player whose data has not arrived yet keeps the indicator visible.
            // Ineligible players, or data that has already loaded, hide it.
            var isAwaitingLeaderboardData = TournamentCampaignService.IsPlayerEligibleForTournament && !_fetchedLeaderboard;
            MediatedView.SetLoadingIndicator(isAwaitingLeaderboardData);
        }

        private void OnAnyButtonClicked()
        {
            SFXManager.Play("TapClick", false);
        }

        private void SetViewMode()
        {
            if (_isTournamentFirstTime)
            {
                // The flag is cleared here so that later enables go straight to the leaderboard.
                _isTournamentFirstTime = false;
                MediatedView.ShowInfo();

            }
            else
            {
                MediatedView.ShowLeaderboard();
            }
        }

        private void SetLeaderboardData()
        {
            var playerScore = TournamentCampaignService.ActiveTournamentPlayerScore;
            MediatedView.SetPlayerScore(playerScore);
            // The old rows are cleared before the fetch, so rows from a previous display are not
            // shown while new data loads.
            MediatedView.ClearLeaderboard();

            if(TournamentCampaignService.IsPlayerEligibleForTournament)
            {
                MediatedView.SetLoadingIndicator(true);
                // The service is captured before the request so that the completion checks
                // remaining time on the same instance that was queried.
                var activeService = TournamentCampaignService.ActiveTournamentService;
                TournamentCampaignService.ActiveTournamentService.GetLeaderboard(false)
                    .Then(() => TryShowLeaderboard(activeService))
                    .Catch(ex =>
                       {
                           // Any fetch failure closes the whole tournament campaign panel rather
                           // than showing a partial leaderboard.
                           CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
                       });
            }
            else
            {
                ShowNotEligibleHelp();
            }
        }

        private void TryShowLeaderboard(TournamentService service)
        {
            // If the tournament ended during the fetch, prize collection is attempted instead of
            // showing rows. In that case _fetchedLeaderboard stays false and the loading indicator
            // is not turned off here.
            if (service.RemainingTimeInSeconds <= 0)
            {
                TryDisplayPrizeCollectView();
                return;
            }
            
            _fetchedLeaderboard = true;
            // Rows are built from ActiveTournamentService as read now, not from the captured
            // service.
            var itemsData = CreateLeaderboardItemsData();
            MediatedView.SetLeaderboard(itemsData, ProfilePictureProvider, TournamentCampaignService);
            MediatedView.SetLoadingIndicator(false);
            // The scroll must follow SetLeaderboard, which computes the current player's index
            // that the scroll uses.
            MediatedView.SetLeaderboardOnCurrentPlayer();
        }

        private void ShowNotEligibleHelp()
        {
			var itemsData = new List<TournamentLeaderboardItemData>();
            // This builds a single-row list holding only the current player. The view shows the
            // help and disables the list because the player is ineligible.
            var playerItemData = new TournamentLeaderboardItemData
            {
                IsCurrentPlayer = true,
                ItemType = TournamentLeaderboardItemType.Player,
                PlayerData = new LeaderboardPlayer(PlayerModel.GetPlayerDataClone(), 0, 0)
            };
            itemsData.Add(playerItemData);
            MediatedView.SetLeaderboard(itemsData, ProfilePictureProvider, TournamentCampaignService);
            MediatedView.SetLeaderboardOnCurrentPlayer();
        }

        /// <summary>
        /// Builds a flat list of tier headers, each followed by its players. For example, two tiers
        /// holding 3 and 2 players give [Tier0, P, P, P, Tier1, P, P], which is 7 items. A player
        /// whose position fits no tier is left out, and one that fits several tiers appears under
        /// each of them.
        /// </summary>
        private List<TournamentLeaderboardItemData> CreateLeaderboardItemsData()
        {
            var itemsData = new List<TournamentLeaderboardItemData>();
            var tierIndex = 0;
            foreach (var tier in TournamentCampaignService.ActiveTournamentService.Prizes)
            {
                var tierItem = new TournamentLeaderboardItemData
                {
                    ItemType = TournamentLeaderboardItemType.Tier,
                    TierData = tier,
                    TierIndex = tierIndex
                };

                SetThemeData(tierItem);
                itemsData.Add(tierItem);
                var players = GetPlayersInTier(tier, TournamentCampaignService.ActiveTournamentService.Leaderboard);
                foreach (var player in players)
                {
                    var playerItem = new TournamentLeaderboardItemData
                    {
                        ItemType = TournamentLeaderboardItemType.Player,
                        PlayerData = player,
                        IsCurrentPlayer = PlayerModel.PublicPlayerId == player.PublicPlayerId
                    };

                    itemsData.Add(playerItem);
                }
                tierIndex++;
            }
            return itemsData;
        }

        private void SetThemeData(TournamentLeaderboardItemData tierItem)
        {
            // The theme name is set only when the tournament has a prize theme id and this tier's
            // gifts include a Theme valuable. A null gift list, or one with no Theme entry
            // (including an empty list, where All returns true), leaves it null.
            if (!TournamentCampaignService.ActiveTournamentService.PrizeThemeId.HasValue ||
                tierItem.TierData.GiftValuablesAmount == null ||
                tierItem.TierData.GiftValuablesAmount.All(gift => gift.Valuable != GiftingValuablesType.Theme))
            {
                tierItem.ThemeName = null;
                return;
            }
            var themeId = (byte)TournamentCampaignService.ActiveTournamentService.PrizeThemeId.Value;

            tierItem.ThemeName = InventoryModel.InventoryData.GetThemeData(themeId).ThemeName;
        }

        private IEnumerable<LeaderboardPlayer> GetPlayersInTier(LeaderboardPositionPrize<GiftingValuablesType> tierData, List<LeaderboardPlayer> players)
        {
            // The filter is deferred and runs when the caller enumerates it, asking the active
            // service whether each position belongs to the tier.
            return players.Where(player => TournamentCampaignService.ActiveTournamentService.IsPlayerInTier(player.Position, tierData));
        }

        private void UpdateActiveTournamentTimer()
        {
            // The timer text is refreshed with TimeToEnd each time the service raises its timer
            // event.
            MediatedView.SetEndEventTimer(TournamentCampaignService.ActiveTournamentService.TimeToEnd);
        }
    }
}
