using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Admin;
using BoardKings.Analytics;
using BoardKings.Billing;
using BoardKings.Billing.Analytics;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.EngageButton;
using BoardKings.Example;
using BoardKings.External.Facebook;
using BoardKings.Gatcha;
using BoardKings.Game.Session;
using BoardKings.Multipliers.Signals;
using BoardKings.Progression;
using BoardKings.Promotion;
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
using BoardKings.Inventory;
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
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// The shop from the program's start: the main panel's store button opens it, a bundle is bought with gems at the
	// mock server or with real money through the store, which answers unpaid; short of rolls and gems, the offers lead to it; the
	// vending machine sells boxes.
	// Each test starts from the mock's first-time player.
	public class ShopTests
	{
		private const string MockPlayer = GameRun.MockPlayer;
		private const string TwitterClose = "Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton";
		private const string StoreButton = "Game/UICanvas/MainPanel/StoreButton";
		private const string ShopItems = "Game/UICanvas/Shop/ShopPanel/ShopProxy(Clone)/Scroll/Content/";
		private const string CoinsLabel = "Game/UICanvas/MainPanel/Coins/_keysLabel";
		private const string GemsLabel = "Game/UICanvas/MainPanel/Gems";
		private const string EngageButton = "Game/UICanvas/EngageButton";
		private const string Popups = "Game/UICanvas/PopupManager/_popupCanvas/";

		// With the player's score at the vending machine's unlock score, a throw onto its tile (the admin's dice) shows the machine on the board's skinned
		// model with the mock's boxes (the mock keeps it unlocked); a tap on the first box buys it (BuyVendingMachineBox, free: the landing's
		// first box) and it drops; a tap on the fallen box opens it with the prize the mock put in it (its box is random): an avatar in the
		// box's holder that goes to the inventory, new, or a utility box's 5,000 coins, added to the player's coins. The second box takes
		// its 10 gems, at the HUD as at the mock.
		[Fact]
		public void AVendingMachineBoxIsBoughtAndOpensWithItsPrize()
		{
			const string Machine = "Game/Board/BuildingTile(Clone)[8]/_modelPlaceholder/W01_S01_T1_LV01(Clone)";
			const string Panel = "Game/UICanvas/VendingMachinePanel";
			var run = GameRun.Start(600);
			run.Click(TwitterClose);
			run.Frames(30);
			var mockPlayer = MockServerPlayerData.GetPlayerData(MockPlayer);
			mockPlayer.PlayerData.Score = run.Get<IVendingMachineModel>().BunniesToUnlockAmount;
			var board = run.Get<IBoardModel>().BoardData;
			int steps = Enumerable.Range(2, 11).First(n => board.Buildings[board.Tiles[(run.Get<IPlayerModel>().CurrentOnBoardIndex + n) % board.Tiles.Count].LinkedBuildingIndex].Type == BuildingType.Gatcha);
			run.Get<IAdminModel>().NextThrowDiceResult = new[] { (byte)Mathf.Max(1, steps - 6), (byte)(steps - Mathf.Max(1, steps - 6)) };

			run.Click(EngageButton);
			run.Frames(400);
			Assert.Equal("FREE", Program.Find(Machine + "/Boxes/Box0/Price").GetComponent<Text>().text);
			Assert.True(mockPlayer.PlayerMetaData.IsVendingMachineUnlocked);
			var collected = mockPlayer.PlayerMetaData.AvailableAvatars.ToDictionary(a => a.AvatarId, a => a.TimesCollected);
			// the first box stays free once the machine refreshed its boxes (15 s)
			GameRun.WaitFor(run, () => run.Logged("Comms: Sending GetVendingMachineState"));
			run.Click(Machine + "/Boxes/Box0");
			run.Frames(30);
			Assert.True(run.Logged("Comms: Sending BuyVendingMachineBox"));
			Assert.Equal(2000, run.Get<IPlayerModel>().PremiumCurrency);

			// the player taps the fallen box once the machine takes taps (not while it refreshes its boxes, GetVendingMachineState)
			var view = Program.Find(Machine).GetComponent<VendingMachineView>();
			for (int frames = 0; view.InteractionDisabled && frames < 300; frames += 10)
				run.Frames(10);
			var box = Program.Find(Machine + "/FallenBoxes/Box 0");
			bool utility = box.GetComponent<VendingMachineBox>().Definition.GatchaData.BoxType == GatchaBoxType.Utility;
			run.Click(Machine + "/FallenBoxes/Box 0");
			run.Frames(60);
			if (utility)
				Assert.Equal("5,000", Program.Find(Machine + "/_boxOpenUtilityText").GetComponent<Text>().text);
			else
				Assert.Contains(box.GetComponentsInChildren<Transform>(), t => t.parent != null && t.parent.name == "Avatar_Holder_01");

			run.Frames(150);
			Assert.Null(Program.Find(Machine + "/FallenBoxes/Box 0"));
			if (utility)
			{
				Assert.Equal(5200, run.Get<IPlayerModel>().Keys);
				Assert.Equal("5,200", Text(CoinsLabel));
			}
			else
			{
				var avatar = mockPlayer.PlayerMetaData.AvailableAvatars.Single(a => !collected.ContainsKey(a.AvatarId) || collected[a.AvatarId] != a.TimesCollected);
				Assert.Equal(avatar.TimesCollected, run.Get<IInventoryModel>().InventoryData.GetAvatarById(avatar.AvatarId).TimesCollected);
				Assert.True(run.Get<IInventoryNewCollectedModel>().IsAvatarNew(avatar.AvatarId));
			}
			run.Click(Machine + "/Boxes/Box1");
			run.Frames(30);
			Assert.Equal(1990, run.Get<IPlayerModel>().PremiumCurrency);
			Assert.Equal(1990, mockPlayer.PlayerData.Resources.PremiumCurrency);

			// the panel's BackToBoard (shown once the machine is) closes the machine and gives the board back (the engagement too): a
			// throw moves the player on
			GameRun.WaitFor(run, () => GameRun.Shown(Panel + "/BackToBoard"));
			run.Click(Panel + "/BackToBoard");
			GameRun.WaitFor(run, () => !GameRun.Shown(Panel) && !run.Get<IPlayerEngagementService>().IsPlayerEngaged);
			Assert.Equal(VendingMachineViewState.LowPoly, view.ViewState);
			var player = run.Get<IPlayerModel>();
			int tile = player.CurrentOnBoardIndex;
			run.Get<IAdminModel>().NextThrowDiceResult = new byte[] { 1, 2 };
			run.Click(EngageButton);
			GameRun.WaitFor(run, () => player.CurrentOnBoardIndex == (tile + 3) % board.Tiles.Count);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: ") || line.Contains("Exception was thrown opening box") || line.Contains("open box exception"));

			// the next start (the saved player, off the machine's tile) opens on the board, not in the machine
			run = GameRun.Preloader(firstStart: false);
			run.Frames(600);
			Assert.Equal((tile + 3) % board.Tiles.Count, run.Get<IPlayerModel>().CurrentOnBoardIndex);
			Assert.False(GameRun.Shown(Panel));
			Assert.Equal(VendingMachineViewState.LowPoly, Program.Find(Machine).GetComponent<VendingMachineView>().ViewState);
		}

		private static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<Text>().text;
		}

		// The guest's first start with the startup's popup closed and the shop opened from the main panel.
		private static GameRun StartInTheShop()
		{
			var run = GameRun.Start(600);
			run.Click(TwitterClose);
			run.Frames(30);
			run.Click(StoreButton);
			run.Frames(30);
			return run;
		}

		// The cheapest coins bundle bought with gems: the mock server grants its coins and takes its gems (those its shop shows), and
		// the main panel shows both.
		[Fact]
		public void BuyingCoinsWithGemsInTheShopChangesThePlayersResources()
		{
			var run = StartInTheShop();
			Assert.Equal("2,000", Text(ShopItems + "Coins/Coin1/ShopItemAmountText"));
			Assert.Equal("87", Text(ShopItems + "Coins/Coin1/ShopItemPriceText"));

			run.Click(ShopItems + "Coins/Coin1");
			run.Frames(60);

			BKResource saved = MockServerPlayerData.GetPlayerData(MockPlayer).PlayerData.Resources;
			Assert.True(run.Logged("Comms: Sending purchaseitembundle"));
			Assert.Equal(2200, saved.Keys);
			Assert.Equal(1913, saved.PremiumCurrency);
			Assert.Equal("2,200", Text(CoinsLabel));
			Assert.Equal("1,913", Text(GemsLabel));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The harmless mistake: a player with fewer gems than a bundle's price taps it; the shop asks nothing and nothing changes.
		[Fact]
		public void ABundleDearerThanThePlayersGemsIsNotBought()
		{
			StartInTheShop();
			var player = MockServerPlayerData.GetPlayerData(MockPlayer);
			player.PlayerData.Resources.PremiumCurrency = 40;
			player.SavePlayerData();
			var run = GameRun.Preloader(firstStart: false);
			run.Frames(600);
			run.Click(StoreButton);
			run.Frames(30);
			Assert.Equal("50", Text(ShopItems + "Rolls/Roll1/ShopItemPriceText"));

			run.Click(ShopItems + "Rolls/Roll1");
			run.Frames(60);

			Assert.False(run.Logged("Comms: Sending purchaseitembundle"));
			Assert.Equal(40, MockServerPlayerData.GetPlayerData(MockPlayer).PlayerData.Resources.PremiumCurrency);
			Assert.Equal("40", Text(GemsLabel));
			Assert.NotNull(GameObject.Find(ShopItems + "Rolls/Roll1"));
		}

		// Gems bought with real money: the server opens a transaction, the store (the Unity IAP stand-in) declines the payment, the
		// game cancels the transaction and grants nothing.
		[Fact]
		public void AnInAppPurchaseIsNotPaidAndGrantsNothing()
		{
			var run = StartInTheShop();

			run.Click(ShopItems + "Gems/Gem1");
			run.Frames(60);

			var player = MockServerPlayerData.GetPlayerData(MockPlayer);
			Assert.True(run.Logged("Comms: Sending iap/starttransaction"));
			Assert.True(run.Logged("Comms: Sending iap/canceltransaction"));
			Assert.Empty(player.IapTransactionIdsToBundles);
			Assert.Equal(2000, player.PlayerData.Resources.PremiumCurrency);
			Assert.Equal("2,000", Text(GemsLabel));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// Out of rolls with fewer gems than the rolls offer's price: the offer's gem button leads to the out-of-gems popup, whose
		// store button opens the shop.
		[Fact]
		public void OutOfRollsAndShortOfGemsTheOffersLeadToTheShop()
		{
			var run = GameRun.Start(600);
			run.Click(TwitterClose);
			run.Frames(30);
			var player = run.Get<IPlayerModel>();
			player.Energy = 0;
			player.PremiumCurrency = 40;
			// a guest fresh from the tutorial is offered the Facebook connection the first time (the out-of-rolls path)
			run.Click(EngageButton);
			run.Frames(30);
			run.Click(Popups + "Popup_FacebookConnect(Clone)/closeButton");
			run.Frames(30);

			run.Click(EngageButton);
			run.Frames(30);
			Assert.Equal("50", Text(Popups + "Popup_OutOfRolls(Clone)/gemGreyedAmount"));
			run.Click(Popups + "Popup_OutOfRolls(Clone)/gemButton");
			run.Frames(30);
			run.Click(Popups + "Popup_OutOfGems(Clone)/goToStoreButton");
			run.Frames(30);

			Assert.NotNull(GameObject.Find("Game/UICanvas/Shop/ShopPanel/ShopProxy(Clone)"));
			Assert.Null(GameObject.Find(Popups + "Popup_OutOfGems(Clone)"));
			Assert.False(run.Logged("Comms: Sending purchaseitembundle"));
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}

		// The promotions' start: after the tutorial check the startup asks the mock for its promotions (promopopupsetup); the promotion manager
		// holds the mock's promotion, with its bundle, for the startup's promotion chain.
		[Fact]
		public void TheStartupTakesTheMocksPromotions()
		{
			var run = GameRun.Start(600);

			Assert.True(run.Logged("Comms: Sending promopopupsetup"));
			var promotion = Assert.Single(run.Get<IPromotionManager>().SequentialPromotions);
			Assert.Equal("mock_promotion", promotion.Data.PromoPopupID);
			Assert.Equal(33, promotion.Data.ItemBundle.Items.Single().Amount);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
		}
	}
}
