/*
 * Time-speed button view: clicks dispatch OnToggledTimeSpeed, and the mediator writes the active
 * factor back into the label.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class TimeSpeedPanelView : View
    {
        [SerializeField] private Text _text;
        public readonly Signal OnToggledTimeSpeed = new Signal();

        public void OnClick()
        {
            OnToggledTimeSpeed.Dispatch();
        }

        protected override void OnDestroy()
        {
            // The mediator registers an anonymous lambda that it cannot remove by reference, so
            // listeners are cleared here when the view is destroyed.
            OnToggledTimeSpeed.RemoveAllListeners();
        }

        public void SetTimeScale(float timescale)
        {
            // For example, a scale of 2 displays "x2".
            _text.text = "x" + timescale;
        }
    }
}
