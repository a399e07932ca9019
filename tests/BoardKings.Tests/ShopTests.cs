using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BoardKings.Analytics;
using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.EngageButton;
using BoardKings.External.Facebook;
using BoardKings.Game.Session;
using BoardKings.Multipliers.Signals;
using BoardKings.Progression;
using BoardKings.Services;
using BoardKings.Tutorial;
using BoardKings.Twitter.Popup;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Commands;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Commands;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Shop;
using BoardKings.Shop.Mock;
using BoardKings.Timing;
using MideRel.Billing;
using MideRel.Billing.Interfaces;
using MideRel.ServerComms.GameServerComms;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using Xunit;

namespace BoardKings.Tests
{
	// The shop's part of the game context, bound as bindings-shop.txt gives it to BKGameContext. Analytics and logging
	// (side channels) answer nothing; the server is the game's MockServer.
	public class ShopTests
	{
		private sealed class ShopContext : MVCSContext
		{
			public ShopContext(MonoBehaviour view) : base(view) { }

			protected override void mapBindings()
			{
				injectionBinder.Bind<IBKAnalyticsManager>().ToValue(Nothing<IBKAnalyticsManager>());
				injectionBinder.Bind<IBKLoggingService>().ToValue(Nothing<IBKLoggingService>());
				injectionBinder.Bind<ILoginSettingsModel>().ToValue(Nothing<ILoginSettingsModel>());
				injectionBinder.Bind<IServerTimeTranslator>().To<ServerTimeTranslator>().ToSingleton();
				// what the out-of-rolls flow asks after the one-click offer closes (not reached while it is open)
				injectionBinder.Bind<ITutorialModel>().ToValue(Nothing<ITutorialModel>());
				injectionBinder.Bind<ITwitterShareFlowManager>().ToValue(Nothing<ITwitterShareFlowManager>());
				injectionBinder.Bind<IResourcesModel>().ToValue(Nothing<IResourcesModel>());
				injectionBinder.Bind<ISessionModel>().ToValue(Nothing<ISessionModel>());
				injectionBinder.Bind<IMultiplierService>().ToValue(Nothing<IMultiplierService>());
				injectionBinder.Bind<IProgressionService>().ToValue(Nothing<IProgressionService>());
				injectionBinder.Bind<IBKFacebookService>().ToValue(Nothing<IBKFacebookService>());
				injectionBinder.Bind<IEngageButtonService>().To<EngageButtonService>().ToSingleton();
				foreach (Type signal in new[] { typeof(ResponseLoginSuccessSignal), typeof(ResponseBuildingUpgradeSuccessSignal), typeof(PostSuccessfulItemPurchaseSignal),
					typeof(PostFailedItemPurchaseSignal), typeof(PlayerDataChangedSignal), typeof(PlayerKeysUpdatedSignal), typeof(PlayerResourcesModifiedSignal),
					typeof(BuildingDataChangedSignal), typeof(ShowPopupSignal), typeof(ShopClosedSignal), typeof(EndOutOfRollsSignal), typeof(ChangeMultiplierPanelVisibilitySignal) })
				{
					injectionBinder.Bind(signal).ToSingleton();
				}
				injectionBinder.Bind<IPlayerModel>().To<PlayerModel>().ToSingleton();
				injectionBinder.Bind<IShopModel>().To<ShopModel>().ToSingleton();
				injectionBinder.Bind<IBKBillingManager>().To<BKBillingManager>().ToSingleton();
				injectionBinder.Bind<IBillingManagerPromiseWrapper>().To<BillingManagerPromiseWrapper>().ToSingleton();
				injectionBinder.Bind<IBillingManager>().To<BillingManager>().ToSingleton();
				injectionBinder.Bind<IBillingEngineFactory>().To<BillingEngineFactory>().ToSingleton();
				injectionBinder.Bind<IBillingAnalyticsReporter>().To<BillingAnalyticsReporter>().ToSingleton();
				commandBinder.Bind<RequestItemPurchaseSignal>().To<RequestPurchaseItemCommand>();
				commandBinder.Bind<ResponseItemPurchaseSignal>().To<ResponsePurchaseItemCommand>();
				commandBinder.Bind<StartNotEnoughJuiceSignal>().To<NotEnoughJuiceCommand>();
				commandBinder.Bind<StartOutOfRollsSignal>().To<NotEnoughRollsCommand>();
			}
		}

		public class NothingProxy : DispatchProxy
		{
			protected override object Invoke(MethodInfo method, object[] args)
			{
				return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
			}
		}

		private static T Nothing<T>()
		{
			return DispatchProxy.Create<T, NothingProxy>();
		}

		private readonly IInjectionBinder _binder;
		private readonly MockServer _server = new MockServer();

		public ShopTests()
		{
			PlayerPrefs.DeleteAll();
			Context.firstContext = null;
			_binder = new ShopContext(new GameObject("Shop").AddComponent<ContextView>()).injectionBinder;
			_binder.Bind<IGameServerMediatorService>().ToValue(Nothing<IGameServerMediatorService>());
			_binder.GetInstance<IPlayerModel>().SetPlayerData(new PlayerData());
			// The shop model is there before the login, which hands it the mock server's shop setup.
			_binder.GetInstance<IShopModel>();
			_binder.GetInstance<ResponseLoginSuccessSignal>().Dispatch(new ServerResponseLogin { CurrentPremiumShop = MockShopSetupTypeExtensions.ToMockShopData(MockShopSetupType.Default) });
		}

		private T Get<T>()
		{
			return _binder.GetInstance<T>();
		}

		// E1: coins bought with gems; the mock server grants them and the shop puts them into the player's resources.
		[Fact]
		public void BuyingCoinsThroughTheMockServerAddsThemToThePlayer()
		{
			var purchased = new List<ItemsBundle>();
			Get<PostSuccessfulItemPurchaseSignal>().AddListener((bundle, items, premium) => purchased.Add(bundle));
			ItemsBundle coins = Get<IShopModel>().ShopItems.First(bundle => !bundle.IsInApp() && bundle.FirstItem.ItemType == PurchaseItemType.Keys);
			ServerResponsePurchaseItem answer = _server.MockPurchaseItem(new ServerRequestPurchaseItem { ItemsBundleIdToPurchase = coins.JellyPackageID });

			Get<ResponseItemPurchaseSignal>().Dispatch(new Response<ServerResponsePurchaseItem>(null, answer), PurchaseItemSourceType.Store);

			Assert.Same(coins, purchased.Single());
			Assert.Equal(answer.ItemsPurchased.Single().Amount, Get<IPlayerModel>().Keys);
			Assert.Equal(answer.CurrentResources.PremiumCurrency, Get<IPlayerModel>().PremiumCurrency);
		}

		// B3: out of rolls, the shop's one-click rolls offer shows and the engage button is released; the flow ends when it closes.
		[Fact]
		public void OutOfRollsOffersTheOneClickRollsBundle()
		{
			var shown = new List<ShowPopupData>();
			int released = 0, ended = 0;
			Get<ShowPopupSignal>().AddListener(shown.Add);
			Get<IEngageButtonService>().EngageButtonRequestReleaseSignal.AddListener(() => released++);
			Get<EndOutOfRollsSignal>().AddListener(() => ended++);

			Get<StartOutOfRollsSignal>().Dispatch();

			var context = (OneClickBuyPopupContext)shown.Single().Context;
			Assert.Equal(PopupType.OneClickBuy, shown.Single().PopupType);
			Assert.Same(Get<IShopModel>().OneClickBuyRollsOffer, context.Bundle);
			Assert.Equal(1, released);
			Assert.Equal(0, ended);
			context.ClosedPromise.Resolve(true);
			Assert.Equal(1, ended);
		}

		// E3: short of juice, the shop's one-click juice offer shows.
		[Fact]
		public void OutOfJuiceOffersTheOneClickJuiceBundle()
		{
			var shown = new List<ShowPopupData>();
			Get<ShowPopupSignal>().AddListener(shown.Add);

			Get<StartNotEnoughJuiceSignal>().Dispatch();

			Assert.Equal(PopupType.JuiceOneClickBuy, shown.Single().PopupType);
			Assert.Equal("one_click_juice_low", ((OneClickBuyPopupContext)shown.Single().Context).Bundle.JellyPackageID);
		}
	}
}
