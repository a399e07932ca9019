/*
 * Configures the out-of-coins popup: the close button, the background and the store button all
 * close it. The store button also opens the shop by dispatching OpenShopSignal with OutOfCoins as
 * the source and Keys as the item type.
 */
using BoardKings.Economy;
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.GUI.Popup
{
	public class PopupOutOfCoinsMediator : BasePopupMediator
	{
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string STORE_BUTTON_NAME = "goToStoreButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupOutOfCoinsView MediatedPopupView { get; private set; }

		[Inject]
		public OpenShopSignal OpenShopSignal { get; private set; }

		protected override PopupType PopupType { get { return PopupType.OutOfCoins; } }

		protected override PopupView MediatedBasePopupView
		{
			get { return MediatedPopupView; }
		}

		protected override void OnInitialize()
		{
			var config = new PopupConfig();
			// The store button gets both the shop action and a close action, so one press closes
			// this popup and opens the shop.
			config.SetOnClick(STORE_BUTTON_NAME, OnStoreClicked);
			config.SetClickToClose(STORE_BUTTON_NAME);
			config.SetClickToClose(CLOSE_BUTTON_NAME);
			config.SetClickToClose(BACKGROUND_NAME);
			config.ApplyToPopup(MediatedPopupView);
		}

		private void OnStoreClicked()
		{
			OpenShopSignal.Dispatch(OpenShopSourceType.OutOfCoins, PurchaseItemType.Keys);
		}
	}
}
