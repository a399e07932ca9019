/*
 * Unity view for the admin misc panel. Its public methods toggle a crash panel, create or destroy
 * an FPS display object, and raise ToggleDebugConsole, which the mediator handles.
 */
using BoardKings.Gatcha.Signals;
using BoardKings.Player;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class AdminMiscPanelView : strange.extensions.mediation.impl.View
    {
        public readonly Signal ToggleDebugConsole = new Signal();

        [SerializeField] GameObject _crashPanel;

        GameObject _fpsCounter;

        public void ToggleCrashPanel()
        {
            _crashPanel.SetActive(!_crashPanel.activeSelf);
        }

        public void PressedFPS()
        {
            // The first press creates an object holding an FPSDisplay; the next press destroys it
            // and clears the reference, so presses alternate.
            if (_fpsCounter == null)
            {
                _fpsCounter = new GameObject();
                _fpsCounter.AddComponent<FPSDisplay>();
            }
            else
            {
                Destroy(_fpsCounter);
                _fpsCounter = null;
            }
        }

        public void ToggleDebugConsoleClicked()
        {
            ToggleDebugConsole.Dispatch();
        }
    }
}
