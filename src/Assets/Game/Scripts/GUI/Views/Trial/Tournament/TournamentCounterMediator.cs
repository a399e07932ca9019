/*
 * Mediates the tournament score counter in the main UI, plugging tournament signals and the
 * campaign service into the shared trial counter base. The counter listeners cover tournament end,
 * score gains, bar timer requests, the view's show button and the active tournament timer. A
 * tournament reset re-adds those listeners and reinitializes the view. Score gains update the
 * counter and show a resource indicator. The show button either raises a calculating-prizes popup
 * or opens the campaign panel on the current tab.
 */
using BoardKings.Audio.SFX;
using BoardKings.Analytics.Events;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.Types;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.PlayerTrial;
using BoardKings.PlayerTrial.Data;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentCounterMediator : BaseTrialCounterMediator<TournamentCounterView>
    {
        [Inject]
        public TournamentEndedSuccessfullySignal TournamentEndedSuccessfullySignal { get; private set; }

        [Inject]
        public TournamentScoreEarnedSignal TournamentScoreEarnedSignal { get; private set; }

        [Inject]
        public ShowTournamentBarTimerSignal ShowTournamentBarTimerSignal { get; private set; }

        [Inject]
        public TournamentDidResetSignal TournamentDidResetSignal { get; private set; }

        [Inject]
        public ITournamentCampaignService TournamentCampaignService { get; private set; }

        private IPlayerTrialData _trialData;
        private IPlayerTrialService _trialService;

        protected override UIPanelType CounterType
        {
            get { return UIPanelType.TournamentCounterUI; }
        }

        /// <summary>
        /// The campaign service itself supplies the trial data, while TrialService follows
        /// whichever tournament is active at each read.
        /// </summary>
        protected override IPlayerTrialData TrialData
        {
            get { return TournamentCampaignService; }
        }

        protected override IPlayerTrialService TrialService
        {
            get { return TournamentCampaignService.ActiveTournamentService; }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            TournamentDidResetSignal.AddListener(OnTournamentReset);
            // InitializeView runs at registration and again after every tournament reset.
            InitializeView();
        }

        public override void OnRemove()
        {
            TournamentDidResetSignal.RemoveListener(OnTournamentReset);
            base.OnRemove();
        }

        private void OnTournamentReset()
        {
            // After a reset the counter listeners are added again and the view is rebuilt.
            AddCounterListeners();
            InitializeView();
        }

        protected override void AddCounterListeners()
        {
            TournamentEndedSuccessfullySignal.AddListener(OnEndedSuccessfully);
            TournamentScoreEarnedSignal.AddListener(OnTournamentScoreEarned);
            ShowTournamentBarTimerSignal.AddListener(OnShowBarTimer);
            MediatedView.ShowButtonPressedSignal.AddListener(OpenTournamentLeaderboard);
            TournamentCampaignService.ActiveTournamentTimerUpdated += OnTimerTicked;
        }

        protected override void RemoveCounterListeners()
        {
            TournamentEndedSuccessfullySignal.RemoveListener(OnEndedSuccessfully);
            TournamentScoreEarnedSignal.RemoveListener(OnTournamentScoreEarned);
            ShowTournamentBarTimerSignal.RemoveListener(OnShowBarTimer);
            MediatedView.ShowButtonPressedSignal.RemoveListener(OpenTournamentLeaderboard);
            TournamentCampaignService.ActiveTournamentTimerUpdated -= OnTimerTicked;
        }

        protected override void OnTimerTicked()
        {
            // Once the trial service is down, the timer is hidden and this handler unsubscribes
            // itself, so ticks stop arriving until the listeners are added again.
            if(IsTrialServiceDown)
            {
                MediatedView.HideTimer();
                TournamentCampaignService.ActiveTournamentTimerUpdated -= OnTimerTicked;
            }
            else
                base.OnTimerTicked();
        }

        protected override void OnOpen()
        {
            // Opening sets the counter to the active tournament's current player score.
            MediatedView.ResetCounter(TournamentCampaignService.ActiveTournamentPlayerScore);
        }

        private void OnTournamentScoreEarned(TournamentScoreEarnedSignalContext signalContext)
        {
            MediatedView.UpdateCounter(signalContext.Score, signalContext.ScoreDelta);
            ShowResourceIndicator(signalContext.ScoreDelta, signalContext.EventLocation);
        }

        private void OpenTournamentLeaderboard()
        {
            // Presses are ignored when the trial service fails validation or the counter is not
            // interactable; the click sound plays only after both checks pass.
            if (!ValidateTrialService())
            {
                return;
            }

            if (!_isInteractible)
            {
                return;
            }

            SFXManager.Play("TapClick");

            // The popup shows only after the tournament has ended and while raffle claim time
            // remains, unless the raffle result says to get the prize now. For example, remaining
            // time 0, raffle time 30 and no get-now result shows the popup, while remaining time
            // 120 opens the panel.
            bool showPopup = TournamentCampaignService.ActiveTournamentService.RemainingTimeInSeconds <= 0 &&
                             TournamentCampaignService.ActiveTournamentService.RemainingTimeForClaimPrizeRaffle > 0 &&
                             !TournamentCampaignService.ActiveTournamentService.RaffleResultIsGetPrizeNow();

            if (showPopup)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CalculatingTrialPrizes, null, PopupPriorityType.Critical));
            }
            else
            {
                // Opening the panel clears the raffle claim time, so later presses skip the popup
                // and open the panel directly.
                TournamentCampaignService.ActiveTournamentService.RemainingTimeForClaimPrizeRaffle = 0;
                OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
            }
        }

        protected override void OnSetMainUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            // Only signals that carry a top-UI flag change visibility. The counter shows when that
            // flag is true, the trial service is up and the trial is available.
            if (signalContext == null || signalContext.ShowTopUI == null)
            {
                return;
            }

            MediatedView.ShowHideCounter(signalContext.ShowTopUI.Value &&
                                         !IsTrialServiceDown &&
                                         TrialData.TrialState != TrialStateType.NotAvailable);
        }
    }
}
