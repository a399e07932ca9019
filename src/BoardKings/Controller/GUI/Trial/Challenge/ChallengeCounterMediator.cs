/*
 * Mediates the top-bar challenge counter, keeping its score, timer and visibility in step with the
 * running challenge. When the counter is tapped or navigation asks, it opens the popup that fits
 * the challenge's state and type. Counter listeners are added through the base class and re-added
 * after a challenge reset, which also rebuilds the view and drops the cached start popup. A score
 * gain either animates flying collectibles, which delays the counter update, or updates the
 * counter directly. A challenge counts as running when a type is set and the trial state is not
 * NotAvailable.
 */
using BoardKings.Audio;
using BoardKings.Audio.SFX;
using BoardKings.Challenge;
using BoardKings.Challenge.Signals;
using BoardKings.GUI;
using BoardKings.GUI.Challenge;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.Trial;
using BoardKings.Navigation;
using BoardKings.Promotion;
using BoardKings.PlayerTrial;
using BoardKings.Trial.Data;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.Trial.Challenge
{
    public class ChallengeCounterMediator : BaseTrialCounterMediator<ChallengeCounterView>
    {
        private const float FLYING_RESOURSCE_SCALE = 1.6f;

        [Inject]
        public IChallengeService ChallengeService { get; private set; }

        [Inject]
        public IPromotionManager PromotionManager { get; private set; }

        [Inject]
        public BoardKings.Services.IBKEventService EventService { get; private set; }

        [Inject]
        public ChallengeEndedSuccessfullySignal ChallengeEndedSuccessfullySignal { get; private set; }

        [Inject]
        public ChallengeScoreEarnedSignal ChallengeScoreEarnedSignal { get; private set; }

        [Inject]
        public ShowChallengeBarTimerSignal ShowChallengeBarTimerSignal { get; private set; }

        [Inject]
        public ChallengeDidResetSignal ChallengeDidResetSignal { get; private set; }

        [Inject]
        public NavigationShowRelevantChallengeSignal NavigationShowRelevantChallengeSignal { get; private set; }

        private PromotionWrapper _startPopupWrapper;
        private IPlayerTrialData _trialData;
        private IPlayerTrialService _trialService;

        /// <summary>
        /// The trial data and trial service the base class works with are both the challenge
        /// service itself.
        /// </summary>
        protected override IPlayerTrialData TrialData { get { return ChallengeService; } }
        protected override IPlayerTrialService TrialService { get { return ChallengeService; } }
        protected override UIPanelType CounterType { get { return UIPanelType.ChallengeCounterUI; } }

        private bool HasRunningChallenge
        {
            get
            {
                return ChallengeService.RunningChallengeType.HasValue &&
                       ChallengeService.TrialState != BoardKings.PlayerTrial.Data.TrialStateType.NotAvailable;
            }
        }

        public override void OnRegister()
        {
            base.OnRegister();

            ChallengeDidResetSignal.AddListener(OnChallengeReset);
            NavigationShowRelevantChallengeSignal.AddListener(ShowRelevantChallengePopup);

            InitializeView();
        }

        public override void OnRemove()
        {
            ChallengeDidResetSignal.RemoveListener(OnChallengeReset);
            NavigationShowRelevantChallengeSignal.RemoveListener(ShowRelevantChallengePopup);

            base.OnRemove();
        }

        protected override void OnOpen()
        {
            // Opening resets the displayed value to the service's current challenge score.
            MediatedView.ResetCounter(ChallengeService.ChallengePlayerScore);
        }

        protected override void InitializeView()
        {
            // Without a running challenge type the base initialisation is skipped;
            // OnChallengeReset calls this again.
            if (!ChallengeService.RunningChallengeType.HasValue)
            {
                return;
            }

            base.InitializeView();
        }

        private void OnChallengeReset()
        {
            // The cached popup wrapper was built from the previous start popup data, so it is
            // cleared and rebuilt on the next tap.
            _startPopupWrapper = null;
            AddCounterListeners();
            InitializeView();
        }

        protected override void OnSetMainUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            // Ignores signals whose ShowTopUI is null and does nothing when no challenge is
            // running.
            if (!signalContext.ShowTopUI.HasValue || !HasRunningChallenge)
            {
                return;
            }

            MediatedView.ShowHideCounter(signalContext.ShowTopUI.Value);
        }

        protected override void AddCounterListeners()
        {
            ChallengeEndedSuccessfullySignal.AddListener(OnEndedSuccessfully);
            ChallengeScoreEarnedSignal.AddListener(OnChallengeScoreEarned);
            ShowChallengeBarTimerSignal.AddListener(OnShowBarTimer);
            MediatedView.ShowButtonPressedSignal.AddListener(ShowRelevantChallengePopup);

            ChallengeService.ChallengeTimerTicked += OnTimerTicked;
        }

        protected override void RemoveCounterListeners()
        {
            ChallengeEndedSuccessfullySignal.RemoveListener(OnEndedSuccessfully);
            ChallengeScoreEarnedSignal.RemoveListener(OnChallengeScoreEarned);
            ShowChallengeBarTimerSignal.RemoveListener(OnShowBarTimer);
            MediatedView.ShowButtonPressedSignal.RemoveListener(ShowRelevantChallengePopup);

            ChallengeService.ChallengeTimerTicked -= OnTimerTicked;
        }

        protected override void OnTimerTicked()
        {
            // Once the trial service is down, the timer is hidden and this handler unsubscribes
            // itself. Later ticks are then ignored until AddCounterListeners runs again, as it
            // does in OnChallengeReset.
            if (IsTrialServiceDown)
            {
                MediatedView.HideTimer();
                ChallengeService.ChallengeTimerTicked -= OnTimerTicked;
                return;
            }

            base.OnTimerTicked();
        }

        private void OnChallengeScoreEarned(ChallengeScoreEarnedSignalContext signalContext)
        {
            // Without a collectible prefab the counter updates with no delay. With one, the
            // resource indicator shows the delta from the event origin and the view delays the
            // counter change.
            if (TrialData.TrialVisualConfiguration.CollectiblePrefab == null)
            {
                MediatedView.SetIsUsingFlyingResources(false);
            }
            else
            {
                MediatedView.SetIsUsingFlyingResources(true);
                ShowResourceIndicator(signalContext.ScoreDelta, signalContext.EventOrigin);
            }
            MediatedView.UpdateCounter(signalContext.Score, signalContext.ScoreDelta);
        }

        private void ShowRelevantChallengePopup()
        {
            // Each guard returns silently: the trial service is invalid, no challenge is running,
            // or the counter is not interactive.
            if (!ValidateTrialService())
            {
                return;
            }

            if (!HasRunningChallenge)
            {
                return;
            }

            if (!_isInteractible)
            {
                return;
            }

            // When no time remains, the prize collection view is tried instead of the info popup.
            if (ChallengeService.RemainingTimeInSeconds <= 0)
            {
                ChallengeService.TryDisplayPrizeCollectView();
            }
            else
            {
                ShowChallengeInfoPopup(ChallengeService.RunningChallengeType.Value);
            }
        }
            
        private void ShowChallengeInfoPopup(TrialTypes challengeType)
        {
            // TopXPlayers always opens the global challenge panel and publishes
            // GlobalChallengeUIOpened.
            if (challengeType == TrialTypes.TopXPlayers)
            {
                SFXManager.Play("TapClick");
                OpenUIPanelSignal.Dispatch(UIPanelType.GlobalChallengeUI, null);
                EventService.PublishEvent(Types.BKEventType.GlobalChallengeUIOpened);
                return;
            }

            var configuration = TrialData.TrialVisualConfiguration.SinglePlayerChallengeConfiguration;
            // Single-player challenges use the dynamic panel only when the configuration exists
            // and enables dynamic popups. Otherwise they fall through, like other types, to the
            // promotion start popup.
            if (challengeType == TrialTypes.SinglePlayer && configuration != null && configuration.UseDynamicPopups)
            {
                SFXManager.Play("TapClick");
                OpenUIPanelSignal.Dispatch(UIPanelType.SinglePlayerChallengeUI, null);
                return;
            }

            // Without start popup data nothing is shown, not even the tap sound.
            if (ChallengeService.StartPopupData == null)
            {
                return;
            }

            // The standalone popup is created once and reused on later taps until OnChallengeReset
            // clears the wrapper.
            if (_startPopupWrapper == null)
            {
                _startPopupWrapper = PromotionManager.InitializeStandalonePopup(ChallengeService.StartPopupData, true);
            }

            SFXManager.Play("TapClick");
            PromotionManager.ShowPromotion(_startPopupWrapper.Data.PromoPopupID, BoardKings.Analytics.PromotionTriggerByType.ChallengeCounter);
        }
    }
}
