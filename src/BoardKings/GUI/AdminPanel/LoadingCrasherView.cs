/*
 * Wraps a dropdown for the loading crasher panel. Initalize replaces its options with one entry
 * per given string, and each change of the selected index is dispatched again on SelectionChanged.
 * The dropdown listener is added in Awake and removed in OnDestroy.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class LoadingCrasherView : View
    {
        [SerializeField]
        private Dropdown _mainSelector;

        public readonly Signal<int> SelectionChanged = new Signal<int>();

        public void Initalize(IEnumerable<string> selectionOptions)
        {
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            foreach(string option in selectionOptions)
            {
                Dropdown.OptionData data = new Dropdown.OptionData(option);
                options.Add(data);
            }

            // Replaces the options rather than adding to them, so option indices match the order
            // of selectionOptions.
            _mainSelector.options = options;
        }

        protected override void Awake()
        {
            base.Awake();

            _mainSelector.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnValueChanged(int selectedValue)
        {
            SelectionChanged.Dispatch(selectedValue);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _mainSelector.onValueChanged.RemoveListener(OnValueChanged);
        }
    }
}
