/*
 * Connects the main-menu shop button to the shop and to the special-offer broadcast. The view
 * starts reset and hidden. Each SpecialOfferSetUpSignal either resets the view, when the offer is
 * null, or shows the offer and subscribes the view to the offer's sale timer. Pressing the button
 * opens the premium shop from the menu source.
 */
using BoardKings.Utils.StrangeIOC;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.GUI.MainPanel
{
	public class ShopNavigationMediator : BaseMediator<ShopNavigationView>
	{
		public override void OnRegister()
		{
			MediatedView.Reset();
			GetSignal<SpecialOfferSetUpSignal>().AddListener(SpecialOfferSetUp);
			MediatedView.PressedShopSignal.AddListener(PressedShop);
		}

		private void PressedShop()
		{
			GetSignal<OpenShopSignal>().Dispatch(OpenShopSourceType.Menu, BoardKings.Economy.PurchaseItemType.Premium);
		}

		private void SpecialOfferSetUp(BoardKings.Shop.SpecialOfferWrapper specialOffer)
		{
			if (specialOffer == null)
			{
				MediatedView.Reset();
				return;
			}
			MediatedView.Initialize(specialOffer);
			MediatedView.SetActiveTimer(specialOffer.Data.SpecialOfferShowTimer);
			// The command creates a SaleTimer only when SpecialOfferShowTimer is true, so this
			// check avoids subscribing to a null timer.
			if (specialOffer.Data.SpecialOfferShowTimer)
			{
				specialOffer.SaleTimer.AddConsumer(MediatedView);
			}
		}
	}
}
