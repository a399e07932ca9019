/*
 * Registers the shop model and its services, the billing stack, purchase signals and commands, the
 * out-of-resources offers and the vending machine. Services, models and billing classes are single
 * shared instances, and signals are singletons so dispatchers and listeners share them. A purchase
 * starts from a request signal and finishes from a response signal, each running its own command.
 * Shop, offer and vending machine views each get a mediator when they appear.
 */
using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.GUI.BottomPanel.Signals;
using BoardKings.GUI.GatchaPanel;
using BoardKings.GUI.InventoryPanel.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Commands;
using BoardKings.GUI.Popup.OneClickBuy;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Commands;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Landmarks.Signals;
using BoardKings.MissionPanel.Signals;
using BoardKings.Music.Signals;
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
			// The promise wrapper, billing manager, engine factory and analytics reporter are each
			// one shared instance. Any class injected with one of these interfaces uses the same
			// billing object as every other.
			injectionBinder.Bind<IBillingManagerPromiseWrapper>().To<BillingManagerPromiseWrapper>().ToSingleton();
			injectionBinder.Bind<IBillingManager>().To<BillingManager>().ToSingleton();
			injectionBinder.Bind<IBillingEngineFactory>().To<BillingEngineFactory>().ToSingleton();
			injectionBinder.Bind<IBillingAnalyticsReporter>().To<BillingAnalyticsReporter>().ToSingleton();
			// Opening, closing and purchase result signals are singletons, so the shop's listeners
			// and any dispatcher elsewhere meet on one instance.
			injectionBinder.Bind<OpenShopSignal>().ToSingleton();
			injectionBinder.Bind<ShopClosedSignal>().ToSingleton();
			injectionBinder.Bind<PostSuccessfulItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<PostFailedItemPurchaseSignal>().ToSingleton();
			injectionBinder.Bind<SpecialOfferSetUpSignal>().ToSingleton();
			injectionBinder.Bind<OpenInventoryPanelSignal>().ToSingleton();
			injectionBinder.Bind<ShopResourceBoughtSignal>().ToSingleton();
			// A purchase is split into a request command and a response command, each bound to its
			// own signal; each dispatch of a signal runs its command.
			commandBinder.Bind<RequestItemPurchaseSignal>().To<RequestPurchaseItemCommand>();
			commandBinder.Bind<ResponseItemPurchaseSignal>().To<ResponsePurchaseItemCommand>();
			// The shop view and the main panel's shop navigation view each receive their own
			// mediator.
			mediationBinder.Bind<ShopView>().To<ShopMediator>();
			mediationBinder.Bind<BoardKings.GUI.MainPanel.ShopNavigationView>().To<BoardKings.GUI.MainPanel.ShopNavigationMediator>();

			// short of rolls, gems or juice: the offer (rolls for gems, the one-click offer or the plain out-of-gems popup), bought through the shop's purchase
			injectionBinder.Bind<BottomPanelViewCloseSignal>().ToSingleton();
			// The landmark bar and mission panel open signals are shared singletons, so any class
			// dispatching them reaches the one set of listeners.
			injectionBinder.Bind<OpenLandmarkBarSignal>().ToSingleton();
			injectionBinder.Bind<OpenMissionPanelSignal>().ToSingleton();
			// Running short of gems or juice is handled by commands, so the handling runs on each
			// dispatch of the start signal.
			commandBinder.Bind<StartNotEnoughGemsSignal>().To<NotEnoughGemsCommand>();
			commandBinder.Bind<StartNotEnoughJuiceSignal>().To<NotEnoughJuiceCommand>();
			// Each out-of-rolls, gems or coins popup and the juice one-click view gets its own
			// mediator when it appears.
			mediationBinder.Bind<PopupOutOfRollsView>().To<PopupOutOfRollsMediator>();
			mediationBinder.Bind<PopupOutOfGemsView>().To<PopupOutOfGemsMediator>();
			mediationBinder.Bind<PopupOutOfCoinsView>().To<PopupOutOfCoinsMediator>();
			mediationBinder.Bind<PopupJuiceOneClickBuyView>().To<PopupJuiceOneClickBuyMediator>();
			// the one-click gems (or rolls) offer of NotEnoughGemsCommand (the mock's shop has no one-click gems offer: the out-of-gems popup shows)
			injectionBinder.Bind<IHyperPowerService>().To<HyperPowerService>().ToSingleton();
			// The one-click buy popup gets its own mediator like the other popups.
			mediationBinder.Bind<PopupOneClickBuyView>().To<PopupOneClickBuyMediator>();

			// the vending machine: boxes bought with gems, opened for an avatar, a die or resources
			injectionBinder.Bind<GatchaShownSignal>().ToSingleton();
			// The box animation's start and finish signals are singletons, so listeners anywhere
			// can react to the animation's start and end.
			injectionBinder.Bind<OpenBoxAnimationStartedSignal>().ToSingleton();
			injectionBinder.Bind<OpenBoxAnimationFinishedSignal>().ToSingleton();
			// The completed set, set closed and inventory disappeared signals are shared too, so
			// the screens that follow a box opening can wait on them.
			injectionBinder.Bind<PlayerCompletedSetSignal>().ToSingleton();
			injectionBinder.Bind<CompleteSetClosedSignal>().ToSingleton();
			injectionBinder.Bind<InventoryDidDisappearSignal>().ToSingleton();
			injectionBinder.Bind<ChangeMusicSignal>().ToSingleton();
			// The vending machine view and its panel view each get their own mediator.
			mediationBinder.Bind<VendingMachineView>().To<VendingMachineMediator>();
			mediationBinder.Bind<VendingMachinePanelView>().To<VendingMachinePanelMediator>();
		}
	}
}
