/*
 * Unity component that turns engine focus, pause and quit callbacks, and Escape presses polled
 * each frame, into its own signals for ApplicationLifecycleMediator to hear.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Utils.StrangeIoc.ApplicationLifecycle
{
    public class ApplicationLifecycleView : View
    {
        public Signal<bool> ApplicationFocus = new Signal<bool>();

        public Signal ApplicationQuit = new Signal();

        public Signal<bool> ApplicationPause = new Signal<bool>();

        public Signal ApplicationBack = new Signal();

        private void OnApplicationFocus(bool focus)
        {
            ApplicationFocus.Dispatch(focus);
        }

        private void OnApplicationQuit()
        {
            ApplicationQuit.Dispatch();
        }

        private void OnApplicationPause(bool pause)
        {
            ApplicationPause.Dispatch(pause);
        }

        private void Update()
        {
            // Unity's Input reports the Android back button as Escape, so both feed this signal.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ApplicationBack.Dispatch();
            }
        }
    }
}
