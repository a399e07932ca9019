/*
 * Admin panel view with two dropdowns, one for trial types and one for bundle ids. Initialize
 * fills both once. The two value-changed handlers copy each dropdown's current index into a field,
 * and OnSetTrialBundleToLoad raises SetTrialBundleToLoad with those cached indices for the
 * mediator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using MideRel.Extensions;
using Utils.GUI;

namespace BoardKings.GUI.AdminPanel
{
    public class TrialBundleUpdatePanelView : View
    {
        /// <summary>
        /// _typeOptions lists these values in declaration order, so the type dropdown's index 0 or
        /// 1 casts directly to Tournament or Challenge.
        /// </summary>
        [Serializable]
        public enum TrialType
        {
            Tournament,
            Challenge
        }

        [SerializeField]
        private Dropdown _trialTypeDropdown;

        [SerializeField]
        private Dropdown _bundleIDsDropdown;
        
        /// <summary>
        /// Both indices start at 0, so loading before either dropdown changes sends Tournament with
        /// the first bundle id.
        /// </summary>
        private int _currentSelectedBundleIdIndex;
        private int _currentSelectedTrialTypeIndex;

        public event Action<TrialType, int> SetTrialBundleToLoad;

        private bool _isInitialized;

        private List<Dropdown.OptionData> _typeOptions = new List<Dropdown.OptionData>
        {
            new Dropdown.OptionData(TrialType.Tournament.ToString()),
            new Dropdown.OptionData(TrialType.Challenge.ToString())
        };
        
        public void Initialize(List<string> bundleIDsList)
        {
            // Later calls are ignored, even when they pass a different list.
            if (_isInitialized)
                return;

            List<Dropdown.OptionData> bundleIDsOptions = new List<Dropdown.OptionData>();
            
            foreach (string bundleID in bundleIDsList)
            {
                bundleIDsOptions.Add(new Dropdown.OptionData(bundleID));
            }

            _bundleIDsDropdown.ClearOptions();
            _bundleIDsDropdown.AddOptions(bundleIDsOptions);
            _bundleIDsDropdown.RefreshShownValue();
            
            _trialTypeDropdown.ClearOptions();
            _trialTypeDropdown.AddOptions(_typeOptions);
            _trialTypeDropdown.RefreshShownValue();
            
            _isInitialized = true;
        }
        
        public void OnTrialTypeValueChanged()
        {
            _currentSelectedTrialTypeIndex = _trialTypeDropdown.value;
        }

        public void OnBundleIdValueChanged()
        {
            _currentSelectedBundleIdIndex = _bundleIDsDropdown.value;
        }
        
        public void OnSetTrialBundleToLoad()
        {
            SetTrialBundleToLoad.SafeInvoke((TrialType)_currentSelectedTrialTypeIndex, _currentSelectedBundleIdIndex);
        }
    }
}
