/*
 * Raises PlayVideoButtonClicked for the mediator when its click method runs, and shows the
 * availability text it receives.
 */
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class RewardVideoAdminPanelView : View
    {
        public event Action PlayVideoButtonClicked;

        [SerializeField]
        private Text _availabilityStatusText;

        public void OnPlayVideoButtonClicked()
        {
            PlayVideoButtonClicked.SafeInvoke();
        }

        public void SetAvailabilityText(string text)
        {
            // _availabilityStatusText is assigned through the serialized field and must be set
            // before this is called.
            _availabilityStatusText.text = text;
        }
    }
}
