/*
 * Runs the tournament score counter on top of the shared trial counter mediator, supplying the
 * tournament view and the panel type. Score events update the shown score and, for positive gains,
 * launch a flying resource indication from the event's world position. Timer events keep the
 * countdown label current, and tapping the counter plays a click and opens the campaign panel on
 * the Current tab. When the tournament ends successfully, the counter is hidden and the mediator
 * drops its own subscriptions.
 */
using System;
using BoardKings.Utils.GUI;
using BoardKings.Tournament.Communication.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Tournament;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using UnityEngine.UI;
using BoardKings.Audio.SFX;
using BoardKings.GUI.PlayerTrial;

namespace BoardKings.GUI.Tournament
{
    public class TournamentCounterMediator : BaseTrialCounterMediator
    {
        /// <summary>
        /// Scale passed to the flying indication of tournament items.
        /// </summary>
        private const float FLYING_RESOURSCE_SCALE = 1.6f;

        [Inject] public ITournamentCampaignService TournamentCampaignService { get; private set; }
        [Inject] public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject] public TournamentEndedSuccessfullySignal TournamentEndedSuccessfullySignal { get; private set; }
        [Inject] public TournamentScoreEarnedSignal TournamentScoreEarnedSignal { get; private set; }
        [Inject] public ShowTournamentBarTimerSignal ShowTournamentBarTimerSignal { get; private set; }

        [Inject] public TournamentCounterView MediatedTournamentCounterView { get; private set; }
        /// <summary>
        /// Overridden so that the base mediator's counter view is the injected tournament view.
        /// </summary>
        protected override BaseTrialCounterView MediatedCounterView {get {return MediatedTournamentCounterView;}}

        [Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; private set; }
        protected override UIPanelType CounterType {get { return UIPanelType.TournamentCounterUI;}}

        [Inject] public ISFXManager SFXManager { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            TournamentEndedSuccessfullySignal.AddListener(OnTournamentEndedSuccessfully);
            TournamentScoreEarnedSignal.AddListener(OnTournamentScoreEarned);
            ShowTournamentBarTimerSignal.AddListener(OnShowTournamentBarTimer);

            MediatedTournamentCounterView.ShowTrialButtonPressedSignal.AddListener(OpenTournamentLeaderboard);

            TournamentCampaignService.ActiveTournamentTimerUpdated += UpdateActiveTournamentTimer;

            MediatedTournamentCounterView.Initialize(TournamentCampaignService.TournamentVisualConfiguration);
        }

        public override void OnRemove()
        {
            TournamentEndedSuccessfullySignal.RemoveListener(OnTournamentEndedSuccessfully);
            TournamentScoreEarnedSignal.RemoveListener(OnTournamentScoreEarned);
            ShowTournamentBarTimerSignal.RemoveListener(OnShowTournamentBarTimer);

            MediatedTournamentCounterView.ShowTrialButtonPressedSignal.RemoveListener(OpenTournamentLeaderboard);

            TournamentCampaignService.ActiveTournamentTimerUpdated -= UpdateActiveTournamentTimer;

            // The base removal runs last here, after this class's listeners are detached; this is
            // the reverse of OnRegister, where the base runs first.
            base.OnRemove();
        }

        protected override void OnOpen()
        {
            // Each open resyncs the shown score with the active tournament's player score.
            MediatedTournamentCounterView.ResetPlayerScore(TournamentCampaignService.ActiveTournamentPlayerScore);
        }

        private void OnTournamentEndedSuccessfully()
        {
            MediatedTournamentCounterView.ShowHideCounter(false);
            // OnRemove is called directly so that no further score, timer or tap events reach the
            // hidden counter after the tournament ends.
            OnRemove();
        }

        private void OnTournamentScoreEarned(TournamentScoreEarnedSignalContext signalContext)
        {
            MediatedTournamentCounterView.UpdateScore(signalContext.Score, signalContext.ScoreDelta);

            ResourceIndicationContext indicationContext = new ResourceIndicationContext
            {
                ResourceType    = ResourceType.TournamentItem,
                ResourceAmount  = signalContext.ScoreDelta,
                WorldPosition   = signalContext.EventLocation,
                Scale           = FLYING_RESOURSCE_SCALE
            };

            // The shown score is updated first even for zero or negative deltas; only the flight
            // is skipped. For example, a delta of 0 sends nothing, while a delta of 5 indicates 5
            // tournament items.
            if(signalContext.ScoreDelta <= 0)
            {
                return;
            }

            ResourcesIndicationService.IndicateResources(indicationContext);
        }

        private void OnShowTournamentBarTimer(TimeSpan remainingTournmentTime)
        {
            MediatedTournamentCounterView.ShowTimer(remainingTournmentTime);
            // Sets the label immediately instead of waiting for the next timer update event.
            UpdateActiveTournamentTimer();
        }

        private void OpenTournamentLeaderboard()
        {
            SFXManager.Play("TapClick", false);
            OpenUIPanelSignal.Dispatch(UIPanelType.TournamentCampaignUI, TournamentCampaignViewType.Current);
        }

        private void UpdateActiveTournamentTimer()
        {
            // Negative remaining time is clamped to zero. For example, minus 3 seconds shows as
            // zero, while 90 seconds passes through unchanged.
            MediatedTournamentCounterView.UpdateTimerLabel(TournamentCampaignService.ActiveTournamentService.TimeToEnd > TimeSpan.Zero 
                                                            ? TournamentCampaignService.ActiveTournamentService.TimeToEnd
                                                            : TimeSpan.Zero);
        }
    }
}
