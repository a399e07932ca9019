/*
 * Mediates the mission quest counter in the top UI on top of a shared counter mediator base. On
 * registration it initializes the view and shows the current mission energy. While registered it
 * listens for energy gains, data updates, timer and completion events, and taps on the counter. A
 * tap goes to the open-panel signal with the counter as its source. An energy gain with a world
 * position first flies a resource indicator, and the displayed number changes only after that.
 * Visibility follows the main UI signal, but only while a mission is ongoing.
 */
using System;
using BoardKings.Analytics;
using BoardKings.GUI.Counter;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.MissonQuest.Signals;
using BoardKings.ResourcesIndication;
using BoardKings.Utils.GUI;
using Utils.GUI;

namespace BoardKings.GUI.MissionQuest
{
    public class MissionQuestCounterMediator : BaseCounterMediator<MissionQuestCounterView>
    {
        private const float FLYING_RESOURSCE_SCALE = 1.6f;

        [Inject]
        public MissionQuestShowBarTimerSignal MissionQuestShowBarTimerSignal { get; private set; }

        [Inject]
        public MissionQuestGainedEnergySignal MissionQuestGainedEnergySignal { get; private set; }

        [Inject]
        public MissionQuestEndedSuccessfullySignal MissionQuestEndedSuccessfullySignal { get; private set; }

        [Inject]
        public MissionQuestOpenPanelSignal MissionQuestOpenPanelSignal { get; private set; }

        [Inject]
        public IMissionQuestService MissionQuestService { get; private set; }

        [Inject]
        public IPlatformersService PlatformersService { get; private set; }

        [Inject]
        public IMissionStateModel MissionStateModel { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }
        
        protected override UIPanelType CounterType
        {
            get { return UIPanelType.MissionQuestCounterUI; }
        }

        /// <summary>
        /// The remaining time is clamped so an ended mission reads as zero; for example, -5 seconds
        /// gives TimeSpan.Zero.
        /// </summary>
        protected override TimeSpan TimeToShow
        {
            get
            {
                var timeToEndp = PlatformersService.TimeToEnd;
                return timeToEndp > TimeSpan.Zero ? timeToEndp : TimeSpan.Zero;
            }
        }

        public override void OnRegister()
        {
            base.OnRegister();
            InitializeView();

            // Called once here so the counter shows the current energy without waiting for the
            // first MissionDataUpdatedSignal.
            OnDataUpdated();
        }

        /// <summary>
        /// Every listener added here has a matching removal in RemoveCounterListeners, including
        /// the C# event subscription. Keep the two methods in step when adding one.
        /// </summary>
        protected override void AddCounterListeners()
        {
            MediatedView.ShowButtonPressedSignal.AddListener(OpenMissionQuestPanel);
            MissionQuestGainedEnergySignal.AddListener(OnEnergyUpdated);
            MissionStateModel.MissionDataUpdatedSignal.AddListener(OnDataUpdated);
            MissionQuestShowBarTimerSignal.AddListener(OnShowBarTimer);
            MissionQuestEndedSuccessfullySignal.AddListener(OnEndedSuccessfully);
            MissionQuestService.MissionTimerTicked += OnTimerTicked;
        }

        protected override void RemoveCounterListeners()
        {
            MediatedView.ShowButtonPressedSignal.RemoveListener(OpenMissionQuestPanel);
            MissionQuestGainedEnergySignal.RemoveListener(OnEnergyUpdated);
            MissionStateModel.MissionDataUpdatedSignal.RemoveListener(OnDataUpdated);
            MissionQuestShowBarTimerSignal.RemoveListener(OnShowBarTimer);
            MissionQuestEndedSuccessfullySignal.RemoveListener(OnEndedSuccessfully);
            MissionQuestService.MissionTimerTicked -= OnTimerTicked;
        }

        protected override void OnSetMainUIVisibility(SetMainUIVisibilitySignalContext signalContext)
        {
            // A null context, or one with no ShowTopUI value, leaves the counter's visibility
            // unchanged.
            if (signalContext?.ShowTopUI == null)
                return;

            // Showing the top UI while no mission is ongoing still hides the counter.
            MediatedView.ShowHideCounter(signalContext.ShowTopUI.Value && MissionStateModel.IsMissionOnGoing);
        }
        
        void OpenMissionQuestPanel()
        {
            // _isInteractible comes from the base mediator. Taps made while it is false do
            // nothing, not even the click sound.
            if (_isInteractible)
            {
                SFXManager.Play("TapClick");
                MissionQuestOpenPanelSignal.Dispatch(MissionQuestSourceType.Counter);
            }
        }

        private void OnDataUpdated()
        {
            MediatedView.UpdateCounter(MissionStateModel.Configuration.MissionEnergy, 2);
        }

        private void OnEnergyUpdated(MissionQuestEnergyEarnedSignalContext context)
        {
            // Only a positive gain with a known location flies an indicator. A zero or negative
            // delta, or a gain without a location, updates the counter straight away.
            if (context.EnergyDelta > 0 && context.EventLocation.HasValue)
            {
                var indicationContext = new ResourceIndicationContext
                {
                    ResourceType = ResourceType.JuiceItem,
                    ResourceAmount = context.EnergyDelta,
                    WorldPosition = context.EventLocation.Value,
                    Scale = FLYING_RESOURSCE_SCALE
                };

                // The counter update runs in the Then callback of the indication, so the number
                // changes only after the indication completes.
                ResourcesIndicationService.IndicateResources(indicationContext)
                    .Then(() =>
                    {
                        // Energy is read again inside the callback, so it reflects any change made
                        // while the indicator was flying.
                        MediatedView.UpdateCounter(MissionStateModel.Configuration.MissionEnergy, context.EnergyDelta);
                    });
            }
            else
            {
                MediatedView.UpdateCounter(MissionStateModel.Configuration.MissionEnergy, context.EnergyDelta);
            }
        }
    }
}
