/*
 * Mediates the tournament leaderboard view. It chooses between the first-time info screen, the
 * leaderboard, the placeholder for ineligible players and the prize-collection flow once the
 * tournament has ended. At construction, it reads and immediately sets the service's "help shown"
 * flag, so the info screen appears only on this mediator's first display. On enable, time left
 * shows the view right away, while expired time first asks the campaign service to show the prize
 * collection. Leaderboard data is fetched from the active tournament service, and a failed fetch
 * closes the campaign panel. Subscriptions made in OnRegister are undone in OnRemove.
 */
using MideRel.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.GUI.Trial.Tournament.Signals;
using BoardKings.GUI.Trial.Tournament.Configuration;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using BoardKings.Player;
using BoardKings.Tournament;
using BoardKings.Utils;
using BoardKings.Timing.Timer;
using BoardKings.Themes;
using Utils.GUI;
using BoardKings.Timing;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentLeaderboardMediator : BaseTrialLeaderboardMediator<TournamentLeaderboardView>
    {
        #region Inject

        [Inject]
        public UIPanelOpenedSignal UIPanelOpenedSignal { get; private set; }

        [Inject]
        public TournamentSubViewShownSignal TournamentSubViewShownSignal { get; private set; }

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        [Inject]
        public ITimerRunner TimerRunner { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public ICanvasScreenManager CanvasScreenManager { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Set only by CheckTournamentFirstTime and cleared the first time SetViewMode reads it.
        /// </summary>
        bool _isTournamentFirstTime;

        #endregion

        #region Properties

        public override IPlayerTrialService TrialService => TournamentCampaignService.ActiveTournamentService;

        public override IPlayerTrialData TrialData => TournamentCampaignService;

        #endregion

        #region Methods

        [PostConstruct]
        public void CheckTournamentFirstTime()
        {
            // The persisted flag is set before the info is actually shown, so later mediators will
            // skip the info even if this one is never displayed.
            if(!TournamentCampaignService.TournamentCampaignHelpAlreadyShown)
            {
                _isTournamentFirstTime = true;
                TournamentCampaignService.TournamentCampaignHelpAlreadyShown = true;
            }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.OnAnyButtonClicked += OnAnyButtonClicked;
            MediatedView.OnInfoShown += OnInfoShown;
            UIPanelOpenedSignal.AddListener(OnUIPanelOpened);
            TournamentCampaignService.ActiveTournamentTimerUpdated += UpdateActiveTournamentTimer;
            // The scale adjustment is done once, at registration.
            MediatedView.AdjustUIToScreenSize(CanvasScreenManager);
        }

        public override void OnRemove()
        {
            MediatedView.OnAnyButtonClicked -= OnAnyButtonClicked;
            MediatedView.OnInfoShown -= OnInfoShown;
            UIPanelOpenedSignal.RemoveListener(OnUIPanelOpened);
            TournamentCampaignService.ActiveTournamentTimerUpdated -= UpdateActiveTournamentTimer;
            base.OnRemove();
        }

        void OnUIPanelOpened(UIPanelType panelType)
        {
            // Only the tournament counter panel refreshes the leaderboard; all other panels are
            // ignored.
            if (panelType != UIPanelType.TournamentCounterUI)
                return;

            SetLeaderboardInfo();
        }

        protected override void OnViewEnabled()
        {
            base.OnViewEnabled();

            if (!ShouldDisplayPrizeCollectView())
                return;

            TryDisplayPrizeCollectView(DisplayView);
        }

        /// <summary>
        /// Has a side effect: when time remains, it displays the view itself and returns false. It
        /// returns true only when the remaining time is zero or negative.
        /// </summary>
        bool ShouldDisplayPrizeCollectView()
        {
            if (TournamentCampaignService.ActiveTournamentService.RemainingTimeInSeconds <= 0)
                return true;

            DisplayView();
            return false;
        }

        /// <summary>
        /// If the service reports that the prize-collection view will show, the callback is
        /// skipped, so the leaderboard view is not displayed over it.
        /// </summary>
        void TryDisplayPrizeCollectView(Action callback = null)
        {
            TournamentCampaignService.TryDisplayPrizeCollectView()
                .Then(willShowPrizeCollect =>
                {
                    if (willShowPrizeCollect)
                        return;

                    callback.SafeInvoke();
                });
        }

        protected override void OnLeaderboardShowRequest()
        {
            // The loading indicator shows only for an eligible player whose leaderboard has not
            // been fetched yet.
            var showLoading = TrialData.IsPlayerEligibleForTrial && !_fetchedLeaderboard;
            MediatedView.SetLoadingIndicator(showLoading);
        }

        protected override void DisplayView()
        {
            base.DisplayView();

            SetViewMode();
        }

        protected override void OnBackPressed()
        {
            // While the info screen is open, back acts like the "Got it" button instead of closing
            // the panel.
            if (MediatedView.IsInfoShowing)
            {
                MediatedView.GotItButtonClick();
                return;
            }

            CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
        }

        void OnInfoShown()
        {
            TournamentSubViewShownSignal.Dispatch(TournamentSubViewType.Info);
        }

        void OnAnyButtonClicked()
        {
            SFXManager.Play("TapClick");
        }

        void SetViewMode()
        {
            if (_isTournamentFirstTime)
            {
                _isTournamentFirstTime = false;
                MediatedView.ShowInfo();
            }
            else
            {
                MediatedView.ShowLeaderboard();
            }
        }

        /// <summary>
        /// The player's score is set and the list cleared before any fetch, so stale rows do not
        /// remain while loading.
        /// </summary>
        protected override void SetLeaderboardData()
        {
            var playerScore = TournamentCampaignService.ActiveTournamentPlayerScore;
            MediatedView.SetPlayerScore(playerScore);
            MediatedView.ClearLeaderboard();

            if (TournamentCampaignService.IsPlayerEligibleForTrial)
            {
                MediatedView.SetLoadingIndicator(true);
                // On failure, the panel is closed before the exception is handed to the trial
                // handler.
                TournamentCampaignService.ActiveTournamentService.GetLeaderboard(false)
                    .Then(() => { TryShowLeaderboard(); })
                    .Catch(ex =>
                    {
                        CloseUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
                        TrialExceptionHandler.HandleTrialActionException(ex);
                    });
            }
            else
            {
                ShowNotEligibleHelp();
            }
        }

        protected override void TryShowLeaderboard()
        {
            // If the tournament ended during the fetch, the prize-collection flow is attempted
            // with no callback, and the leaderboard is not shown.
            if (TrialService.RemainingTimeInSeconds <= 0)
            {
                TryDisplayPrizeCollectView();
                return;
            }

            SetLeaderboardView(null);

            base.TryShowLeaderboard();
        }

        /// <summary>
        /// An ineligible player sees a single placeholder row for themselves, built from a clone of
        /// the player data with both extra values set to zero, and the list is scrolled to it.
        /// </summary>
        void ShowNotEligibleHelp()
        {
            var parsedLeaderboard = new List<TournamentLeaderboardItemData>();

            var emptyPlayer = new TournamentLeaderboardItemData()
            {
                ItemType = TournamentLeaderboardItemType.Player,
                IsCurrentPlayer = true,
                PlayerData = new LeaderboardPlayer(PlayerModel.GetPlayerDataClone(), 0, 0)
            };

            parsedLeaderboard.Add(emptyPlayer);

            SetLeaderboardView(parsedLeaderboard);

            MediatedView.SetLeaderboardOnCurrentPlayer();
        }

        #endregion
    }
}
