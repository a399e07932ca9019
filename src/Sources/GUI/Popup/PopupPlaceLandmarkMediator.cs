/*
 * Mediates a yes/no confirmation popup for placing a landmark. OnPopupShown reads a
 * ConfirmPopupContext from the shown view and keeps it in a field. Confirm dispatches true on the
 * context's ConfirmPromise, while cancel, background and back dispatch false. Each then closes the
 * view. OnClose clears the stored context and is registered only when a context was found.
 */
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	/// <summary>
	///  Mediator for Place Landmark
	/// </summary>
	public class PopupPlaceLandmarkMediator : BasePopupMediator
	{
		private const string CONFIRM_BUTTON_NAME = "ConfirmButton";
		private const string CANCEL_BUTTON_NAME = "CancelButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupPlaceLandmarkView PopupView { get; set; }

		protected override PopupView MediatedBasePopupView { get { return this.PopupView; } }
		protected override PopupType PopupType {  get { return PopupType.PlaceLandmark; } }

		private ConfirmPopupContext _confirmPopupContext;

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
			popupConfig.SetOnClick(CANCEL_BUTTON_NAME, OnCancel);
			popupConfig.SetOnClick(BACKGROUND_NAME, OnCancel);

			popupConfig.ApplyToPopup(MediatedBasePopupView);
		}


		protected override void OnBackClicked()
		{
			OnCancel();
		}

		private void OnConfirm()
		{
			// The answer is dispatched before Close is called on the view.
			_confirmPopupContext.ConfirmPromise.Dispatch(true);

			MediatedBasePopupView.Close();
		}

		private void OnCancel()
		{
			_confirmPopupContext.ConfirmPromise.Dispatch(false);

			MediatedBasePopupView.Close();
		}

		private void OnClose()
		{
			_confirmPopupContext = null;
		}

		protected override void OnPopupShown(PopupView source)
		{
			// The as-cast yields null both for a missing context and for one of another type;
			// either case is logged and returns before OnClose is registered.
			_confirmPopupContext = source.Context as ConfirmPopupContext;

			if (_confirmPopupContext == null)
			{
				JellyLogger.Log("PlaceLandmark popup error: ConfirmPopupContext is null", LogLevelType.Error);

				return;
			}

			this.PopupView.RegisterOnClose(OnClose);
		}
	}
}
