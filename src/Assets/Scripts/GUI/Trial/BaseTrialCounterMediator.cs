/*
 * Drives a trial counter view from trial timing and the shared server-service state, and shows a
 * flying tournament-item indicator when the score goes up. Subclasses supply the trial data and
 * trial service. OnRegister subscribes to main UI visibility, the view's open and close requests
 * and service status changes before calling the base, and OnRemove takes the same listeners off.
 * While the trial service is reported down, the bar timer is suppressed, validation shows a
 * critical error popup, and a tournament status change marks the view as out of service.
 */
using System;
using BoardKings.Game.Communication.Server;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.SomethingWrong;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Services;
using BoardKings.GUI.Counter;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.GUI.ResourceChangeIndicator.Signals;
using BoardKings.PlayerTrial;
using BoardKings.ResourcesIndication;
using UnityEngine;

namespace BoardKings.GUI.Trial
{
    public abstract class BaseTrialCounterMediator<T> : BaseCounterMediator<T>
        where T : BaseTrialCounterView
    {
        #region Private Constants

        /// <summary>
        /// Scale given to the flying resource indicator spawned by ShowResourceIndicator.
        /// </summary>
        private const float FLYING_RESOURSCE_SCALE = 1.6f;
        
        #endregion

        #region Public Variables

        [Inject]
        public IServerServicesStateModel ServerServicesStateModel { get; private set; }

        [Inject]
        public IResourcesIndicationServiceUpdator ResourcesIndicationService { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        #endregion

        #region Protected Variables

        /// <summary>
        /// Clamps the trial's remaining time at zero so the counter never shows a negative span,
        /// e.g. a TimeToEnd of minus five seconds yields TimeSpan.Zero.
        /// </summary>
        protected override TimeSpan TimeToShow
        {
            get
            {
                TimeSpan timeTillEnd = TrialService.TimeToEnd;
                return timeTillEnd > TimeSpan.Zero ? timeTillEnd : TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Reads the shared server-services model each time; the timer, validation and
        /// status-change paths all branch on this flag.
        /// </summary>
        protected bool IsTrialServiceDown
        {
            get
            {
                return ServerServicesStateModel.IsTrialServiceDown;
            }
        }

        /// <summary>
        /// Subclass-provided trial data; its visual configuration is applied to the view in
        /// InitializeView.
        /// </summary>
        protected abstract IPlayerTrialData TrialData { get; }

        protected abstract IPlayerTrialService TrialService { get; }

        #endregion

        #region Public Members

        public override void OnRegister()
        {
            SetMainUIVisibilitySignal.AddListener(OnSetMainUIVisibility);
            MediatedView.OnOpenRequestedSignal.AddListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequested);

            ServerServicesStateModel.ServiceStatusChangedSignal.AddListener(OnServiceStateChange);

            base.OnRegister();
        }

        public override void OnRemove()
        {
            RemoveCounterListeners();

            SetMainUIVisibilitySignal.RemoveListener(OnSetMainUIVisibility);
            MediatedView.OnOpenRequestedSignal.RemoveListener(OnOpenRequested);
            MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequested);

            ServerServicesStateModel.ServiceStatusChangedSignal.RemoveListener(OnServiceStateChange);

            base.OnRemove();
        }
        #endregion

        #region Protected Members

        protected void ShowResourceIndicator(long scoreDelta, Vector3 eventOrigin)
        {
            // Zero or negative deltas show nothing, so only gains fly; e.g. a delta of 3 spawns a
            // TournamentItem indicator of amount 3 at eventOrigin, scaled 1.6.
            if (scoreDelta <= 0)
            {
                return;
            }

            ResourceIndicationContext resourceIndicationContext = new ResourceIndicationContext
            {
                ResourceType = ResourceType.TournamentItem,
                ResourceAmount = scoreDelta,
                WorldPosition = eventOrigin,
                Scale = FLYING_RESOURSCE_SCALE
            };

            ResourcesIndicationService.IndicateResources(resourceIndicationContext);
        }

        protected virtual void OnServiceStateChange(ServiceType serviceType)
        {
            // Only tournament service status changes matter to trial counters.
            if (serviceType != ServiceType.TournamentService)
            {
                return;
            }

            // Here the view is only switched to its out-of-service state; nothing in this method
            // switches it back on.
            if (IsTrialServiceDown)
            {
                MediatedView.SetServiceState(false);
            }
        }

        protected virtual void InitializeView()
        {
            // The view handles a null configuration by falling back to default colors, then the
            // counter is made visible.
            MediatedView.Initialize(TrialData.TrialVisualConfiguration);
            MediatedView.ShowHideCounter(true);
        }

        protected override void OnShowBarTimer(TimeSpan remainingTime)
        {
            // Skips the base timer update entirely while the service is down.
            if (IsTrialServiceDown)
            {
                return;
            }

            base.OnShowBarTimer(remainingTime);
        }

        /// <summary>
        /// Returns false and raises a critical SomethingWrong popup when the trial service is down;
        /// callers are expected to stop their action on false.
        /// </summary>
        protected virtual bool ValidateTrialService()
        {
            if (IsTrialServiceDown)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.SomethingWrong,
                    new SomethingWrongContext("Oops...\nThere was a small glitch,\nbut we're on it."),
                    PopupPriorityType.Critical));
                return false;
            }
            return true;
        }

        #endregion
    }
}
