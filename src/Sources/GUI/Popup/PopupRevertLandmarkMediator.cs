/*
 * Mediates a gem-priced confirmation popup for reverting a landmark. OnPopupShown reads a
 * ConfirmPurchasePopupContext from the view and registers OnClose to clear it. It also writes the
 * gem price, comma-formatted, into GemPriceText. Confirm dispatches true on the context's
 * ConfirmPromise, while cancel, background and back dispatch false. Each then closes the view.
 */
using BoardKings.Utils;
using MideRel.Logs;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	/// <summary>
	///  Mediator for Revert Landmark
	/// </summary>
	public class PopupRevertLandmarkMediator : BasePopupMediator
	{
		private const string CONFIRM_POPUP_GEM_PRICE_TEXT_NAME = "GemPriceText"; 
	    private const string CONFIRM_BUTTON_NAME = "ConfirmButtonGem";
		private const string CANCEL_BUTTON_NAME = "CancelButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupRevertLandmarkView PopupView { get; set; }

		protected override PopupView MediatedBasePopupView { get { return this.PopupView; } }
		protected override PopupType PopupType {  get { return PopupType.RevertLandmark; } }

		private ConfirmPurchasePopupContext _confirmPurchasePopupContext;

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(CONFIRM_BUTTON_NAME, OnConfirm);
			popupConfig.SetOnClick(CANCEL_BUTTON_NAME, OnCancel);
			popupConfig.SetOnClick(BACKGROUND_NAME, OnCancel);

			popupConfig.ApplyToPopup(this.PopupView);
			// Sets the inherited IsAudioPlayedOnButtonClick flag to true for this popup after its
			// clicks are configured.
			IsAudioPlayedOnButtonClick = true;
		}


		protected override void OnBackClicked()
		{
			OnCancel();
		}

		private void OnConfirm()
		{
			_confirmPurchasePopupContext.ConfirmPromise.Dispatch(true);

			MediatedBasePopupView.Close();
		}

		private void OnCancel()
		{
			_confirmPurchasePopupContext.ConfirmPromise.Dispatch(false);

			MediatedBasePopupView.Close();
		}

		private void OnClose()
		{
			_confirmPurchasePopupContext = null;
		}

		protected override void OnPopupShown(PopupView source)
		{
			// A missing or wrong-typed context is logged and returns before OnClose is registered
			// and before the price text is set.
			_confirmPurchasePopupContext = source.Context as ConfirmPurchasePopupContext;

			if (_confirmPurchasePopupContext == null)
			{
				JellyLogger.Log("RevertLocation popup error: ConfirmPopupContext is null", LogLevelType.Error);

				return;
			}

			this.PopupView.RegisterOnClose(OnClose);

			var popupConfig = new PopupConfig();
			// The price is written on each showing because it comes from the context, which is
			// only available once the popup is shown.
			popupConfig.SetText(CONFIRM_POPUP_GEM_PRICE_TEXT_NAME, StringFormattingUtils.GetCommaCurrency(_confirmPurchasePopupContext.ConfirmPopupGemPrice));

			popupConfig.ApplyToPopup(source);
		}
	}
}
