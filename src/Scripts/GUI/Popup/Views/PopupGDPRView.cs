/*
 * Fills the terms text and forwards hyperlink actions from both text blocks through LinkEvent. Its
 * public handlers raise AgreeEvent or ContinueEvent, and the close button is shown only when the
 * terms are skippable.
 */
using BoardKings.LoginSettings;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
	public class PopupGDPRView : PopupView
	{
		[SerializeField]
		private UnityEngine.UI.TextWithEvents.TextWithEvents _termsText;
		[SerializeField]
		private UnityEngine.UI.TextWithEvents.TextWithEvents _agreeText;
		[SerializeField]
		private Button _closeButton;

		public event System.Action AgreeEvent;
		public event System.Action ContinueEvent;
		public event System.Action<string> LinkEvent;

		public void Initialize(TermsOfUseSettings termsSettings)
		{
			// Each call subscribes OnHyperLink again, so calling Initialize twice forwards every
			// link action twice.
			_termsText.text = "\n" + termsSettings.TermsText;
			_termsText.OnLinkEvent += OnHyperLink;
			_agreeText.OnLinkEvent += OnHyperLink;
			ContinueEnabled(termsSettings.IsSkippable);
		}

		private void OnHyperLink(string actionName)
		{
			LinkEvent.SafeInvoke(actionName);
		}

		public void OnAgreeHandler()
		{
			AgreeEvent.SafeInvoke();
		}

		public void OnContinueHandler()
		{
			ContinueEvent.SafeInvoke();
		}

		public void ContinueEnabled(bool isEnabled)
		{
			GameObjectUtils.SafeSetActive(_closeButton.gameObject, isEnabled);
		}
	}
}
