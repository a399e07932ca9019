/*
 * Connects the challenge counter widget to the challenge service. On registration it subscribes to
 * score, end, timer-display and button signals plus the service's timer tick event, and it
 * initializes the view only if a challenge is already running. Score signals drive animated score
 * changes, ticks refresh a countdown clamped at zero, and a button press opens either prize
 * collection (time used up) or the challenge's start popup. When the challenge ends successfully,
 * the counter hides and detaches every listener by calling OnRemove itself. The base class calls
 * OnOpen when the panel opens, and it resyncs the shown score from the service.
 */
using BoardKings.Analytics;
using BoardKings.Challenge;
using BoardKings.Challenge.Data;
using BoardKings.Challenge.Signals;
using BoardKings.GUI.PlayerTrial;
using BoardKings.Promotion;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using UnityEngine;

namespace BoardKings.GUI.Challenge
{
    public class ChallengeCounterMediator : BaseTrialCounterMediator
    {
        /// <summary>
        /// Built lazily on the first info-popup request and reused afterwards, so the standalone
        /// popup is initialized through the promotion manager at most once per mediator.
        /// </summary>
        private PromotionWrapper _startPopupWrapper;

        [Inject]
        public ChallengeCounterView MediatedChallengeCounterView { get; private set; }

        [Inject]
        public IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; private set; }

        [Inject]
        public BoardKings.Audio.SFX.ISFXManager SFXManager { get; private set; }

        [Inject]
        public ChallengeEndedSuccessfullySignal ChallengeEndedSuccessfullySignal { get; private set; }

        [Inject]
        public ChallengeScoreEarnedSignal ChallengeScoreEarnedSignal { get; private set; }

        [Inject]
        public ShowChallengeBarTimerSignal ShowChallengeBarTimerSignal { get; private set; }

        /// <summary>
        /// Hands this challenge view to the base class, so the shared open/close and visibility
        /// handling acts on the same instance this mediator updates.
        /// </summary>
        protected override BaseTrialCounterView MediatedCounterView
        {
            get { return MediatedChallengeCounterView; }
        }

        protected override UIPanelType CounterType
        {
            get { return UIPanelType.ChallengeCounterUI; }
        }

        public override void OnRegister()
        {
            // The base listeners for visibility and open/close are attached first, before the
            // challenge-specific ones below.
            base.OnRegister();

            ChallengeEndedSuccessfullySignal.AddListener(OnChallengeEndedSuccessfully);
            ChallengeScoreEarnedSignal.AddListener(OnChallengeScoreEarned);
            ShowChallengeBarTimerSignal.AddListener(OnShowChallengeBarTimer);

            MediatedChallengeCounterView.ShowTrialButtonPressedSignal.AddListener(ShowRelevantChallengePopup);

            // A plain C# event rather than a signal, so it is detached by hand in OnRemove;
            // otherwise the service would keep calling into a removed mediator.
            ChallengeService.ChallengeTimerTicked += OnChallengeTimerTicked;

            //If the game started with a challenge, then intialize the counter view
            if (ChallengeService.RunningChallengeType != null)
            {
                // Initialize also creates the score animator that UpdateScore uses, so the view
                // only gets it here when a challenge type is already set at registration.
                MediatedChallengeCounterView.Initialize(ChallengeService.ChallengeVisualConfiguration);
            }
        }

        /// <summary>
        /// Runs both when the framework removes the mediator and directly from
        /// OnChallengeEndedSuccessfully, and it mirrors every subscription made in OnRegister.
        /// </summary>
        public override void OnRemove()
        {
            ChallengeEndedSuccessfullySignal.RemoveListener(OnChallengeEndedSuccessfully);
            ChallengeScoreEarnedSignal.RemoveListener(OnChallengeScoreEarned);
            ShowChallengeBarTimerSignal.RemoveListener(OnShowChallengeBarTimer);

            MediatedChallengeCounterView.ShowTrialButtonPressedSignal.RemoveListener(ShowRelevantChallengePopup);

            ChallengeService.ChallengeTimerTicked -= OnChallengeTimerTicked;

            base.OnRemove();
        }

        protected override void OnOpen()
        {
            // Overwrites the view's stored score with the service value and no animation, so score
            // changes missed while the panel was closed are not replayed.
            MediatedChallengeCounterView.ResetPlayerScore(ChallengeService.ChallengePlayerScore);
        }

        private void OnChallengeEndedSuccessfully()
        {
            // ShowHideCounter(false) also disables the trial button, so taps after the end do
            // nothing even before the listeners are gone.
            MediatedChallengeCounterView.ShowHideCounter(false);
            //Removing listeners
            OnRemove();
        }

        private void OnChallengeScoreEarned(ChallengeScoreEarnedSignalContext signalContext)
        {
            // The view animates from its last stored score to Score; the base view does not use
            // ScoreDelta.
            MediatedChallengeCounterView.UpdateScore(signalContext.Score, signalContext.ScoreDelta);
        }

        private void OnShowChallengeBarTimer(System.TimeSpan remainingTime)
        {
            MediatedChallengeCounterView.ShowTimer(remainingTime);
            // ShowTimer writes remainingTime into the label, and this call then overwrites it
            // straight away with the service's own clamped TimeToEnd.
            OnChallengeTimerTicked();
        }

        private void ShowRelevantChallengePopup()
        {
            // A press with no running challenge type, or with the challenge state NotAvailable, is
            // ignored.
            if (ChallengeService.RunningChallengeType == null || ChallengeService.ChallengeState == TournamentCampaignStateType.NotAvailable)
                return; //Tournament has ended

            // Zero or negative remaining time means the challenge is over, so the press opens
            // prize collection instead of the info popup; for example, 0 seconds left goes to
            // TryDisplayPrizeCollectView.
            if (ChallengeService.RemainingTimeInSeconds <= 0)
                ChallengeService.TryDisplayPrizeCollectView();
            else
                ShowChallengeInfoPopup((TrialTypes)ChallengeService.RunningChallengeType);
        }

        private void ShowChallengeInfoPopup(TrialTypes challengeType)
        {
            if (challengeType == TrialTypes.TopXPlayers) //For the Top players challenge we don't show any popup, the main and will use the counter frame to open a reminder modal about how to claim the challenge
            {
                SFXManager.Play("TapClick");
                return;
            }

            // With no start popup data the press ends silently, without even the click sound.
            if (ChallengeService.StartPopupData == null)
                return;

            if (_startPopupWrapper == null)
                _startPopupWrapper = PromotionManager.InitializeStandalonePopup(ChallengeService.StartPopupData, true);

            SFXManager.Play("TapClick");

            // The popup is looked up by the ID stored in the wrapper's data, and the challenge
            // counter is recorded as what triggered it.
            PromotionManager.ShowPromotion(_startPopupWrapper.Data.PromoPopupID, PromotionTriggerByType.ChallengeCounter);
        }

        private void OnChallengeTimerTicked()
        {
            System.TimeSpan timeUntilEnd = ChallengeService.TimeToEnd;
            // Negative times are clamped to zero so the view takes its ended branch; for example,
            // -5 seconds becomes Zero, the label shows ENDED and further score updates stop.
            MediatedChallengeCounterView.UpdateTimerLabel(timeUntilEnd > System.TimeSpan.Zero ? timeUntilEnd : System.TimeSpan.Zero);
        }
    }
}
