/*
 * Begin-party confirmation view that writes the party duration into its message, scales itself to
 * the screen and raises a signal when start is clicked.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.Popup.PartyMode
{
	public class PopupBeginPartyConfirmView : PopupView, IScreenUIAdjustable
	{
		private const string POPUP_TEXT_FORMAT = "YOU'VE GOT <color=\"#C430BEFF\">{0} SECONDS</color>\nTO GRAB AS MANY <color=\"#C430BEFF\">GIFTS</color>\nAS YOU CAN !";
		
		[SerializeField]
		private Text _popupText;

		[SerializeField]
		private RectTransform _popupRectTransform;

		public readonly Signal StartClickedSignal = new Signal();

		public void OnStartClicked()
		{
			StartClickedSignal.Dispatch();
		}

		public void SetPartyDuration(int duration)
		{
			// The duration is shown as a count of seconds; for example, 30 becomes "30 SECONDS" in
			// the message.
			_popupText.text = string.Format(POPUP_TEXT_FORMAT, duration);
		}

		public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
		{
			// Same scaling as the other popups: a golden aspect ratio of 1.25 gives a scale of
			// 0.8.
			float factor = 1f / canvasScreenManager.GoldenAspectRatio;
			this._popupRectTransform.localScale = new Vector3(factor, factor, 1);
		}
	}
}
