using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Commands;
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.Game.Configuration
{
	// The shop, purchases and offers.
	public partial class BKGameContext
	{
		partial void BindShop()
		{
			injectionBinder.Bind<OpenShopSignal>().ToSingleton();
			injectionBinder.Bind<ShopClosedSignal>().ToSingleton();
			injectionBinder.Bind<PostSuccessfulItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<PostFailedItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<SpecialOfferSetUpSignal>().ToSingleton();
			injectionBinder.Bind<OpenInventoryPanelSignal>().ToSingleton();
			commandBinder.Bind<ResponseItemPurchaseSignal>().To<ResponsePurchaseItemCommand>();
			mediationBinder.Bind<ShopView>().To<ShopMediator>();
		}
	}
}
