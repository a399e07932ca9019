/*
 * Holds the jail panel's UI references and forwards the pay-fine click to an action set by the
 * view. Awake hides the panel so it stays hidden until the view's delayed show activates it.
 */
using UnityEngine;
using UnityEngine.UI;
using MideRel.Extensions;
using System;

namespace BoardKings.GUI.GetOutOfJailPanel
{
    public class GetOutOfJailProxy : MonoBehaviour
    {

        public RectTransform Panel;
        public Text KeysPriceLabel;
        public Animator PanelAnimator;
        public Text RandomPrisonerLabel;
        public RectTransform FineButton;

        private Action _payFineAction;

        private void Awake()
        {
            Panel.gameObject.SetActive(false);
        }

        public void InitializeButtons(Action payFineAction)
        {
            _payFineAction = payFineAction;
        }

        public void OnPayFineButtonClick()
        {
            _payFineAction.SafeInvoke();
        }
    }
}
