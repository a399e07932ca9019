using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Commands;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Services;
using BoardKings.Shop;
using BoardKings.Shop.Services;
using MideRel.Billing;
using MideRel.Billing.Interfaces;

namespace BoardKings.Game.Configuration
{
	// The shop, purchases and offers.
	public partial class BKGameContext
	{
		partial void BindShop()
		{
			injectionBinder.Bind<IShopModel>().To<ShopModel>().ToSingleton();
			injectionBinder.Bind<IShopAutomationService>().To<ShopAutomationService>().ToSingleton();
			injectionBinder.Bind<IImageFetchingService>().To<ImageFetchingService>().ToSingleton();
			// in-app purchases go through the platform's store, which answers unpaid here: nothing is granted
			injectionBinder.Bind<IBKBillingManager>().To<BKBillingManager>().ToSingleton();
			injectionBinder.Bind<IBillingManagerPromiseWrapper>().To<BillingManagerPromiseWrapper>().ToSingleton();
			injectionBinder.Bind<IBillingManager>().To<BillingManager>().ToSingleton();
			injectionBinder.Bind<IBillingEngineFactory>().To<BillingEngineFactory>().ToSingleton();
			injectionBinder.Bind<IBillingAnalyticsReporter>().To<BillingAnalyticsReporter>().ToSingleton();
			injectionBinder.Bind<OpenShopSignal>().ToSingleton();
			injectionBinder.Bind<ShopClosedSignal>().ToSingleton();
			injectionBinder.Bind<PostSuccessfulItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<PostFailedItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<SpecialOfferSetUpSignal>().ToSingleton();
			injectionBinder.Bind<OpenInventoryPanelSignal>().ToSingleton();
			injectionBinder.Bind<ShopResourceBoughtSignal>().ToSingleton();
			commandBinder.Bind<ResponseItemPurchaseSignal>().To<ResponsePurchaseItemCommand>();
			mediationBinder.Bind<ShopView>().To<ShopMediator>();
			mediationBinder.Bind<BoardKings.GUI.MainPanel.ShopNavigationView>().To<BoardKings.GUI.MainPanel.ShopNavigationMediator>();
		}
	}
}
