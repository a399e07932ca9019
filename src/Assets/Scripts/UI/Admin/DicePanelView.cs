/*
 * Takes the first active toggle from each of two toggle groups, parses each toggle's child label
 * text into a byte, and dispatches both values on SetResultSignal.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace BoardKings.GUI.AdminPanel
{
    public class DicePanelView : View
    {
        public Signal<byte, byte> SetResultSignal { get; private set; }

        [SerializeField]
        private ToggleGroup _dieOneInput;

        [SerializeField]
        private ToggleGroup _dieTwoInput;

        public DicePanelView()
        {
            SetResultSignal = new Signal<byte, byte>();
        }

        public void SetResult()
        {
            // The default of 1 applies to any group that has no active toggle.
            byte first = 1;
            byte second = 1;
            
            Toggle dieOneToggle = _dieOneInput.ActiveToggles().FirstOrDefault();
            if (dieOneToggle != null)
            {
                // byte.Parse throws on a label that is not a whole number from 0 to 255.
                first = byte.Parse(dieOneToggle.GetComponentInChildren<Text>().text);
            }

            Toggle dieTwoToggle = _dieTwoInput.ActiveToggles().FirstOrDefault();
            if (dieTwoToggle != null)
            {
                second = byte.Parse(dieTwoToggle.GetComponentInChildren<Text>().text);
            }

            // The second die is passed first, so with die one at 2 and die two at 6 the signal
            // carries (6, 2).
            SetResultSignal.Dispatch(second, first);
        }

        private bool IsValidDieResult(byte dieResult)
        {
            return dieResult >= 1 && dieResult < 7;
        }
    }
}
