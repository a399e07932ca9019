using System.Linq;
using BoardKings.Admin;
using BoardKings.Economy;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GameSettings;
using BoardKings.GUI.MainButton;
using BoardKings.GUI.SidePanel;
using BoardKings.Navigation;
using BoardKings.Player;
using MideRel.PushNotifications.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// Settings, rating the app, navigation, notifications and the admin panel through the started program.
	public class SettingsToolsTests
	{
		private const string MockPlayer = "default dana";
		private const string MenuButton = "Game/UICanvas/MainMenuButton/_button";
		private const string MainMenu = "Game/UICanvas/SidePanel/_shownContentContainer/MainMenu";
		private const string Settings = "Game/UICanvas/SidePanel/_shownContentContainer/Settings";
		private const string Admin = "Game/UICanvas/AdminPanel/AdminPanelProxy(Clone)";

		private static void OpenSettings(GameRun run)
		{
			run.Click(MenuButton);
			run.Frames(30);
			run.Click(MainMenu + "/SettingsButton");
			run.Frames(30);
		}

		// the menu button goes back from the settings to the main menu, then closes the side panel
		private static void CloseSidePanel(GameRun run)
		{
			run.Click(MenuButton);
			run.Frames(30);
			run.Click(MenuButton);
			run.Frames(30);
		}

		// The music muted, the visitor notifications turned off and the general ones on in the side menu's settings: the music channel
		// is muted and the choices saved on the device (the next start's settings show them), the visitor choice reaches the server when
		// the side panel closes.
		[Fact]
		public void SettingsAreKeptAndTheVisitorNotificationsChoiceReachesTheServer()
		{
			var run = GameRun.Start(600);
			OpenSettings(run);
			run.Click(Settings + "/MusicButton");
			run.Click(Settings + "/_visitorNotificationsToggle");
			run.Click(Settings + "/_generalNotificationsToggle");
			CloseSidePanel(run);

			Assert.True(run.Logged("Sending updatesettings"));
			Assert.False(MockServerPlayerData.GetPlayerData(MockPlayer).PlayerMetaData.IsPushEnabled);
			Assert.False(run.Get<IGameSettingsModel>().ServerVisitorNotificationsEnabled);
			var next = GameRun.Preloader(false);
			next.Frames(600);
			Assert.True(next.Get<IGameSettingsModel>().ActiveSettings.IsMusicMuted);
			OpenSettings(next);
			Assert.True(GameObject.Find(Settings + "/_generalNotificationsToggle").GetComponent<Toggle>().isOn);
			Assert.False(GameObject.Find(Settings + "/_visitorNotificationsToggle").GetComponent<Toggle>().isOn);
		}

		// The settings' check: the visitor notifications turned off and on again before the panel closes send nothing (no change for the server).
		[Fact]
		public void VisitorNotificationsTurnedBackBeforeClosingSendNothing()
		{
			var run = GameRun.Start(600);
			OpenSettings(run);
			run.Click(Settings + "/_visitorNotificationsToggle");
			run.Click(Settings + "/_visitorNotificationsToggle");
			CloseSidePanel(run);

			Assert.False(run.Logged("Sending updatesettings"));
			Assert.True(MockServerPlayerData.GetPlayerData(MockPlayer).PlayerMetaData.IsPushEnabled);
		}

		// (The login's Twitter popup closed) the menu button opens the side menu; its leaderboard button moves the side panel to the leaderboard and the menu button
		// turns into a back button; the device's back key goes back to the menu, closes the side panel, then asks before quitting: quit.
		[Fact]
		public void SideMenuNavigationAndTheBackKey()
		{
			var run = GameRun.Start(600);
			var sidePanel = GameObject.Find("Game/UICanvas/SidePanel").GetComponent<SidePanelView>();
			var menuButton = GameObject.Find("Game/UICanvas/MainMenuButton").GetComponent<MainMenuButtonView>();
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Click(MenuButton);
			run.Frames(30);
			Assert.Equal(SidePanelContentType.MainMenu, sidePanel.ActiveContent);
			run.Click(MainMenu + "/LeaderboardButton");
			run.Frames(30);
			Assert.Equal(SidePanelContentType.Leaderboard, sidePanel.ActiveContent);
			Assert.Equal(MainMenuButtonStateType.Back, menuButton.ActiveState);

			run.Back();
			run.Frames(30);
			Assert.Equal(SidePanelContentType.MainMenu, sidePanel.ActiveContent);
			Assert.Equal(MainMenuButtonStateType.Close, menuButton.ActiveState);
			run.Back();
			run.Frames(30);
			Assert.Equal(SidePanelContentType.None, sidePanel.ActiveContent);
			Assert.Equal(MainMenuButtonStateType.MainMenu, menuButton.ActiveState);
			run.Back();
			run.Frames(30);
			run.Click("Game/UICanvas/PopupManager/_popupCanvas/Popup_Exit(Clone)/QuitButton");
			Assert.True(UnityPlayer.QuitRequested);
		}

		// The navigation offer: the login's promotions give the mock's navigation offer (to the rolls store, its image a file of the
		// static files server); its button shows on the HUD and opens the shop.
		[Fact]
		public void TheNavigationOffersButtonOpensTheShop()
		{
			var run = GameRun.Start(600);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			for (int i = 0; i < 30 && GameObject.Find("Game/UICanvas/NavigationButton") == null; i++) run.Frames(10);
			Assert.Equal(NavigationActionType.ThrowsStore, run.Get<INavigationService>().ActiveNavigationOffer.NavigationAction);

			run.Click("Game/UICanvas/NavigationButton");
			run.Frames(30);

			Assert.NotNull(GameObject.Find("Game/UICanvas/Shop/ShopPanel/ShopProxy(Clone)"));
			Assert.True(run.Logged("Sending Analytic Event: Store_Open"));
		}

		// Images loaded together, the navigation offer's and one the static files server does not have: the loading fails.
		[Fact]
		public void ImagesLoadedTogetherFailWhenOneIsMissing()
		{
			var run = GameRun.Start(600);
			string image = run.Get<INavigationService>().ActiveNavigationOffer.NavigationImageURL;
			System.Exception failure = null;

			run.Get<BoardKings.Services.IImageProvider>().LoadImages(new[] { image, image + ".missing.png" }).Catch(ex => failure = ex);
			run.Frames(60);

			Assert.NotNull(failure);
		}

		// The navigation offer's check: a navigation offer that leads to a promotion the login did not give shows no button.
		[Fact]
		public void ANavigationOfferToAnUnknownPromotionShowsNoButton()
		{
			var run = GameRun.Preloader();
			var configuration = BoardKings.Tutorial.MockConfiguration.Instance;
			var offer = configuration.NavigationOffer;
			configuration.NavigationOffer = new NavigationOffer
			{
				NavigationAction = NavigationActionType.Promotion, RedirectionURL = "no_such_promotion", NavigationImageURL = offer.NavigationImageURL
			};
			try
			{
				run.Click(GameRun.DeviceButton);
				run.Frames(600);

				Assert.True(run.Logged("There is navigation to promotion, but no promotion"));
				Assert.Null(GameObject.Find("Game/UICanvas/NavigationButton"));
				Assert.Null(run.Get<INavigationService>().ActiveNavigationOffer);
			}
			finally
			{
				configuration.NavigationOffer = offer;
			}
		}

		// The device has no push token ("no device"): the startup goes on and logs in without one. A player with 5 rolls left who
		// turned the notifications on leaves the game: the full-rolls and miss-you reminders are scheduled on the device.
		[Fact]
		public void NoPushTokenAndTheRemindersAreScheduledWhenThePlayerLeaves()
		{
			var run = GameRun.Preloader();
			var player = MockServerPlayerData.GetPlayerData(MockPlayer);
			player.PlayerData.Resources.Energy = 5;
			player.SavePlayerData();
			run.Click(GameRun.DeviceButton);
			run.Frames(600);
			OpenSettings(run);
			run.Click(Settings + "/_generalNotificationsToggle");
			CloseSidePanel(run);

			run.Pause(true);

			Assert.True(run.Get<IPushNotificationsService>().IsInitialized);
			Assert.Null(run.Get<LoginContext>().PushNotificationsToken);
			Assert.Equal(new[] { "You have full rolls! Use them!", "Your board misses you, come visit!" },
				UnityPlayer.ScheduledLocalNotifications.Select(notification => notification.alertBody));
		}

		// The coins bar opens the admin panel (admin is on: no
		// NoAdmin flag); the dice chosen there are the next throw's, once.
		[Fact]
		public void AdminPanelChoosesTheNextThrowsDice()
		{
			var run = GameRun.Start(600);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Click("Game/UICanvas/MainPanel/Coins");
			run.Frames(5);
			Assert.NotNull(GameObject.Find(Admin + "/DicePanel"));
			run.Click(Admin + "/DicePanel/DieOne/5");
			run.Click(Admin + "/DicePanel/DieTwo/6");
			run.Click(Admin + "/DicePanel/SetButton");
			run.Click("Game/UICanvas/MainPanel/Coins");
			Assert.Null(GameObject.Find(Admin));

			run.Click("Game/UICanvas/EngageButton");
			run.Frames(200);

			Assert.Equal("11", GameObject.Find("Game/UICanvas/MainPanel/DiceSummary/Sum").GetComponent<Text>().text);
			Assert.Null(run.Get<IAdminModel>().NextThrowDiceResult);
		}

		// The admin panel's set resources: after two rolls, the admin panel opens with the bar's rolls; its coins field, the rolls it had at the
		// start (50) and Set send automation/setplayerstate; the mock saves them and the HUD shows them (the resources model gives
		// the player's current resources, which the main panel shows): the gems and cash stay as they were.
		[Fact]
		public void AdminPanelSetsTheCoins()
		{
			var run = GameRun.Start(600);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			// two rolls (a click while the free economy's perks popup shows is not taken); the mock's dice are drawn at random as the throw
			// leaves, at the frame after the click: a seed then gives the same throw each run, off the train station (whose panel holds the
			// player until a choice) and the move cards (whose move the mock charges a roll)
			for (int i = 0; i < 10 && run.Get<IPlayerModel>().GetPlayerResourcesClone().Energy > 48; i++)
			{
				run.Click("Game/UICanvas/EngageButton");
				Random.seed = 1;
				run.Frames(150);
			}
			var resources = run.Get<IPlayerModel>().GetPlayerResourcesClone();
			run.Click("Game/UICanvas/MainPanel/Coins");
			run.Frames(5);
			Assert.Equal("48", GameObject.Find(Admin + "/CoinsPanel/Rolls").GetComponent<InputField>().text);
			run.Type(Admin + "/CoinsPanel/Coins", "777");
			run.Type(Admin + "/CoinsPanel/Rolls", "50");
			run.Click(Admin + "/CoinsPanel/SetButton");
			const string coins = "Game/UICanvas/MainPanel/Coins/_keysLabel";
			for (int i = 0; i < 30 && GameObject.Find(coins).GetComponent<Text>().text != "777"; i++) run.Frames(10);

			Assert.True(run.Logged("Comms: Sending automation/setplayerstate"));
			Assert.Equal("777", GameObject.Find(coins).GetComponent<Text>().text);
			Assert.Equal(777, MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).PlayerData.Resources.Keys);
			Assert.Equal(new BKResource { Cash = resources.Cash, Keys = 777, PremiumCurrency = resources.PremiumCurrency, Energy = 50 }, run.Get<IPlayerModel>().GetPlayerResourcesClone());
			Assert.Equal("FULL", GameObject.Find("Game/UICanvas/EngageButton/Rolls/_barText").GetComponent<Text>().text);
		}
	}
}
