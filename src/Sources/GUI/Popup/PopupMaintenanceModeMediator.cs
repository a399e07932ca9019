/*
 * Mediates the maintenance-mode popup: initialization binds the okButton element to dispatching
 * ReconnectSignal, and the back action is overridden with an empty body, so back presses run no
 * handler here.
 */
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupMaintenanceModeMediator : BasePopupMediator
	{
		private const string OK_BUTTON_NAME = "okButton";

		[Inject]
		public PopupMaintenanceModeView MediatedPopupView { get; set; }
		[Inject]
		public Game.Signals.ReconnectSignal ReconnectSignal { get; set; }

		protected override PopupType PopupType { get { return PopupType.MaintenanceMode; } }
		protected override PopupView MediatedBasePopupView { get { return MediatedPopupView; } }

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(OK_BUTTON_NAME, ReconnectSignal.Dispatch);

			popupConfig.ApplyToPopup(MediatedPopupView);
		}

		protected override void OnBackClicked()
		{
			// Disabled
		}
	}
}
