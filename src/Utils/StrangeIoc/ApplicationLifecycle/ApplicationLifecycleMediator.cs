/*
 * Relays Unity lifecycle callbacks from ApplicationLifecycleView to app-wide injected signals and
 * adds two side effects: saving smart preload data when focus is lost or the app quits, and
 * dispatching a reconnect when focus returns after a long absence. View listeners are attached in
 * OnRegister and detached in OnRemove, which then announces that the context is being torn down.
 * Losing focus stamps the time in a shared field that the next focus gain compares against.
 */
using System;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.Signals;
using BoardKings.Services;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle
{
    public class ApplicationLifecycleMediator : Mediator
    {
        /// <summary>
        /// Seconds away, five minutes, beyond which regaining focus dispatches ReconnectSignal.
        /// </summary>
        private const int SECONDS_PAUSED_BEFORE_RE_LOGIN = 300;
        
        /// <summary>
        /// Null until focus is first lost, and reset to the current time on each loss and after
        /// each reconnect.
        /// </summary>
        private DateTime? _pausedTimestamp;
        
        [Inject]
        public ApplicationFocusSignal ApplicationFocusSignal { get; private set; }
        
        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
        
        [Inject]
        public ApplicationQuitSignal ApplicationQuitSignal { get; private set; }
        
        [Inject]
        public ApplicationBackSignal ApplicationBackSignal { get; private set; }

        [Inject]
        public ApplicationLifecycleView MediatedApplicationLifecycleView { get; private set; }

        [Inject]
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }

        [Inject]
        public ISmartResourcePreloader SmartResourcePreloader { get; private set; }
        
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

        [Inject]
        public ReconnectSignal ReconnectSignal { get; private set; }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedApplicationLifecycleView.ApplicationQuit.AddListener(OnApplicationQuit);
            MediatedApplicationLifecycleView.ApplicationFocus.AddListener(OnApplicationFocus);
            MediatedApplicationLifecycleView.ApplicationPause.AddListener(OnApplicationPause);
            MediatedApplicationLifecycleView.ApplicationBack.AddListener(OnApplicationBack);
        }

        private void OnApplicationPause(bool pause)
        {
            ApplicationPauseSignal.Dispatch(pause);
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                // This return also skips ApplicationFocusSignal, so a focus gain before any loss
                // is not forwarded.
                if (!_pausedTimestamp.HasValue)
                {
                    return;
                }

                // Regaining focus 360 seconds after losing it gives 360 > 300 and a reconnect;
                // after 240 seconds nothing is dispatched besides the focus signal.
                TimeSpan timePassed = DateTime.Now - _pausedTimestamp.Value;
                if (timePassed.TotalSeconds > SECONDS_PAUSED_BEFORE_RE_LOGIN)
                {
                    _pausedTimestamp = DateTime.Now;
                    ReconnectSignal.Dispatch();
                }
            }
            else
            {
                // Data is saved before the stamp is set and before listeners hear about the focus
                // loss.
                SaveSmartPreloadData();
                _pausedTimestamp = DateTime.Now;
            }

            ApplicationFocusSignal.Dispatch(focus);
        }

        private void OnApplicationQuit()
        {
            SaveSmartPreloadData();

            ApplicationQuitSignal.Dispatch();
        }

        private void OnApplicationBack()
        {
            ApplicationBackSignal.Dispatch();
        }

        public override void OnRemove()
        {
            base.OnRemove();

            MediatedApplicationLifecycleView.ApplicationQuit.RemoveListener(OnApplicationQuit);
            MediatedApplicationLifecycleView.ApplicationFocus.RemoveListener(OnApplicationFocus);
            MediatedApplicationLifecycleView.ApplicationPause.RemoveListener(OnApplicationPause);
            MediatedApplicationLifecycleView.ApplicationBack.RemoveListener(OnApplicationBack);

            // Sent after the view listeners are detached, so teardown listeners run with this
            // mediator already unhooked.
            ContextBeingDestroyedSignal.Dispatch();
        }
        
        private void SaveSmartPreloadData()
        {
            // When the flag is set, neither focus loss nor quit touches the preloader.
            if (FeatureFlagsModel.SkipSmartPreload) 
                return;
            
            // Each save calls SetSmartData first and SaveSmartData second.
            SmartResourcePreloader.SetSmartData();
            SmartResourcePreloader.SaveSmartData();
        }
    }
}
