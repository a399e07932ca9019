/*
 * Relays Unity application callbacks for focus, pause, quit, the Escape key and destruction to
 * injected signals. Listeners can therefore react without being MonoBehaviours. The component also
 * times how long the app was out of focus and dispatches ReconnectSignal when focus returns after
 * more than 300 seconds. On destroy it announces the context teardown and then cleans up the
 * shared helper.
 */
using System;
using BoardKings.Game.Signals;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle
{
    public class ApplicationLifecycleNotifier : View
    {
        private const int SECONDS_PAUSED_BEFORE_RE_LOGIN = 300;
        
        /// <summary>
        /// Set on each focus loss; it stays null until the first loss.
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
        public ContextBeingDestroyedSignal ContextBeingDestroyedSignal { get; private set; }
        
        [Inject]
        public ReconnectSignal ReconnectSignal { get; private set; }
        
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Listeners are told about the teardown before the helper is cleaned up beneath them.
            ContextBeingDestroyedSignal.Dispatch();
            
            //Notice: This needs to be done in the same context so coroutine for example does not straggle.
            //Notice: Attempting to do this at other places in the code may font out services if they are involved.
            JBMonoHelper.CleanUp();
        }

        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                // A focus gain with no recorded loss returns here, so neither a reconnect nor the
                // focus signal is dispatched.
                if (_pausedTimestamp == null)
                {
                    return;
                }

                // Example: focus is lost and regained 301 seconds later, so a reconnect fires. The
                // timestamp is then reset to now rather than cleared.
                if ((DateTime.Now - _pausedTimestamp.Value).TotalSeconds > SECONDS_PAUSED_BEFORE_RE_LOGIN)
                {
                    _pausedTimestamp = DateTime.Now;
                    ReconnectSignal.Dispatch();
                }
            }
            else
            {
                _pausedTimestamp = DateTime.Now;
            }
            
            ApplicationFocusSignal.Dispatch(focus);
        }

        private void OnApplicationQuit()
        {
            ApplicationQuitSignal.Dispatch();
        }

        private void OnApplicationPause(bool pause)
        {
            ApplicationPauseSignal.Dispatch(pause);
        }

        private void Update()
        {
            // Escape is polled every frame; on Android Unity reports the back button as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ApplicationBackSignal.Dispatch();
            }
        }
    }
}
