/*
 * Mediates the out-of-coins store popup. The store button opens the shop and also closes the
 * popup, as do the close button and the background. OnStoreClicked turns the popup's context into
 * an OpenShopSourceType by enum name. When the context is not a PurchaseTriggerType it falls back
 * to OutOfCoins. It then picks the shop section from whether the shop model has coin packages.
 */
using System;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;

namespace BoardKings.GUI.Popup
{
	public class PopupOutOfCoinsStoreMediator : BasePopupMediator
	{
		private const string CLOSE_BUTTON_NAME = "closeButton";
		private const string STORE_BUTTON_NAME = "goToStoreButton";
		private const string BACKGROUND_NAME = "background";

		[Inject]
		public PopupOutOfCoinsStoreView MediatedPopupStoreView { get; private set; }

		[Inject]
		public OpenShopSignal OpenShopSignal { get; private set; }
		[Inject]
		public IShopModel ShopModel { get; private set; }

		protected override PopupType PopupType { get { return PopupType.OutOfCoinsStore;  } }
		protected override PopupView MediatedBasePopupView { get { return MediatedPopupStoreView; } }

		protected override void OnInitialize()
		{
			var popupConfig = new PopupConfig();

			popupConfig.SetOnClick(STORE_BUTTON_NAME, OnStoreClicked);
			// The store element gets both a click handler and click-to-close, registered as two
			// separate settings on the same name.
			popupConfig.SetClickToClose(STORE_BUTTON_NAME);
			popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
			popupConfig.SetClickToClose(BACKGROUND_NAME);

			popupConfig.ApplyToPopup(MediatedPopupStoreView);
		}

		private void OnStoreClicked()
		{
			OpenShopSourceType openType;
			// The conversion matches by member name. A PurchaseTriggerType with no same-named
			// OpenShopSourceType makes TryParse fail, which leaves openType at its default value.
			Enum.TryParse(GetShopOpenType(MediatedBasePopupView.Context).ToString(), out openType);

			var sectionType = ShopModel.HasCoinsTypePackages ? PurchaseItemType.Keys : PurchaseItemType.Premium; 
			OpenShopSignal.Dispatch(openType, sectionType);
		}

		private PurchaseTriggerType GetShopOpenType(object context)
		{
			if(context != null && context is PurchaseTriggerType)
			{
				return (PurchaseTriggerType)context;
			}

			return PurchaseTriggerType.OutOfCoins;
		}
	}
}
