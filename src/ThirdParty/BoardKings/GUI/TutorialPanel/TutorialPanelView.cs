/*
 * Shows a text for a set number of seconds with a coroutine, then hides it and calls a completion
 * callback. ClearMessage stops that coroutine early and hides the text without calling the
 * callback.
 */
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.TutorialPanel
{
	public class TutorialPanelView : View
	{
		[SerializeField]
		private Text _messageTextField;

		private Coroutine _displayMessageCoroutine;

		protected override void Start()
		{
			base.Start();
			Reset();
		}

        public void ShowMessage(string text, TextAnchor alignment, float showTimeSecs, Action onComplete)
		{
			_messageTextField.alignment = alignment;
			_messageTextField.text = text;
			this.ChangeMessageVisibility(true);
			// An earlier coroutine is not stopped here. The mediator calls ClearMessage before
			// each new message.
			_displayMessageCoroutine = base.StartCoroutine(DelayHideMessage(showTimeSecs, onComplete));
		}

		private IEnumerator DelayHideMessage(float showTimeSecs, Action onComplete)
		{
			yield return new WaitForSeconds(showTimeSecs);
			// The handle is nulled before the callback runs. If the callback calls ClearMessage,
			// it then skips StopCoroutine on this already finished coroutine.
			_displayMessageCoroutine = null;
			this.ChangeMessageVisibility(false);
			onComplete.SafeInvoke();
		}

		public void ClearMessage()
		{
			if (_displayMessageCoroutine != null)
			{
				StopCoroutine(_displayMessageCoroutine);
				_displayMessageCoroutine = null;
			}
			this.ChangeMessageVisibility(false);
		}

		public void ChangeMessageVisibility(bool show)
		{
			this._messageTextField.gameObject.SetActive(show);
		}

		private void Reset()
		{
			this.ChangeMessageVisibility(false);
		}
	}
}
