/*
 * Mediates the roll-to-gain-coins popup, which identifies itself as PopupType.OutOfCoins. The
 * close, okay and background elements all just close it. Each showing registers OnClose before the
 * base handler runs, so each close is reported as Closed through the reporting base mediator.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	internal class PopupRollToGainCoinsMediator : BaseReportingPopupMediator
	{
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string OKAY_BUTTON_NAME = "okayButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupRollToGainCoinsView MediatedPopupView { get; private set; }

		protected override PopupType PopupType { get { return PopupType.OutOfCoins;  } }
		protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

		protected override void OnPopupShown(PopupView source)
		{
			MediatedBasePopupView.RegisterOnClose(OnClose);
			base.OnPopupShown(source);
		}

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
			popupConfig.SetClickToClose(OKAY_BUTTON_NAME);
			popupConfig.SetClickToClose(BACKGROUND_NAME);

			popupConfig.ApplyToPopup(MediatedPopupView);
		}

		private void OnClose()
		{
			ReportClosed(PopupActionType.Closed);
		}
	}
}
