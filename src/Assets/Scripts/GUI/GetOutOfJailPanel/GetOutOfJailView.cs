/*
 * Loads the jail panel prefab when first needed and shows it after a delay with an enter
 * animation. The formatted fine is cached in _jailPrice, so a label update that arrives before the
 * proxy exists is applied when the proxy is created. ShowGUIPanel creates the proxy and starts a
 * coroutine that waits _cameraFocusDelay seconds. The coroutine then activates the panel, writes a
 * random prisoner number and plays the enter state. HideGUIPanel only plays the exit state.
 */
using BoardKings.Economy;
using BoardKings.Utils;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using UnityEngine;

namespace BoardKings.GUI.GetOutOfJailPanel
{
    public class GetOutOfJailView : View
    {
        [SerializeField]
        private string _proxyLoadPath;
        [SerializeField]
        private float _cameraFocusDelay = 1f;

        private GetOutOfJailProxy _proxy;
        private string _jailPrice;
        private const string SHOW_STATE = "Vignette_Enter";
        private const string HIDE_STATE = "Vignette_Exit";

        private const string PRISONER_TEXT = "HELLO PRISONER NO. ";

        public Action OnPayFineClick;

        public void OnPayFineButtonClick()
        {
            OnPayFineClick.SafeInvoke();
        }

        public void SyncJailFineAmountLabel(BKResource price)
        {
            // Only the Keys part of the price is shown, formatted with commas.
            _jailPrice = StringFormattingUtils.GetCommaCurrency(price.Keys);
            if (_proxy != null)
            {
                _proxy.KeysPriceLabel.text = _jailPrice;
            }
        }

        public void ShowGUIPanel()
        {
            InitializeProxy();
            StartCoroutine(ShowGUIDelayed(_cameraFocusDelay));
        }

        private void InitializeProxy()
        {
            // Returns early when the proxy exists, so ShowGUIPanel and ChangeFineVisibility can
            // both call this without creating a second instance.
            if (_proxy != null)
            {
                return;
            }

            var prefab = Resources.Load<GetOutOfJailProxy>(_proxyLoadPath);
            _proxy = Instantiate(prefab, transform, false) as GetOutOfJailProxy;
            _proxy.transform.localScale = Vector3.one;
            _proxy.KeysPriceLabel.text = _jailPrice;
            _proxy.InitializeButtons(OnPayFineButtonClick);
            // Kept inactive here; ShowGUIDelayed turns it on after the delay.
            _proxy.Panel.gameObject.SetActive(false);
        }

        private IEnumerator ShowGUIDelayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            _proxy.Panel.gameObject.SetActive(true);

            if (_proxy.RandomPrisonerLabel != null)
            {
                // The integer overload excludes the upper bound, so the number is 1000 to 9999 and
                // always has four digits.
                _proxy.RandomPrisonerLabel.text = PRISONER_TEXT + UnityEngine.Random.Range(1000, 10000).ToString("0");
            }

            _proxy.PanelAnimator.Play(SHOW_STATE);
        }

        public void HideGUIPanel()
        {
            // Only the exit animation state is played here; the panel object is not deactivated.
            _proxy.PanelAnimator.Play(HIDE_STATE);
        }

        public void ChangeFineVisibility(bool show)
        {
            InitializeProxy();
            _proxy.FineButton.gameObject.SetActive(show);
        }
    }
}
