using System;
using System.Linq;
using BoardKings.External.Facebook;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Terms;
using BoardKings.Tutorial;
using MideRel.Configuration.Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// From the program's start: terms of use, tutorial, avatar and name, connection problems, Facebook.
	public class OnboardingTests
	{
		private const string Popups = "Game/UICanvas/PopupManager/_popupCanvas/";
		private const string FacebookButton = "Preloader/PreloaderUI/LoginControls/FacebookButton";

		// each test's player is new to the mock server
		public OnboardingTests()
		{
			MockServerPlayerData.ClearPlayerData("default dana");
		}

		// With the mock's terms of use on, the first start stops at the GDPR popup with the terms' text that the static files
		// server holds; the back key leaves it there (the start waits on a decision); agreeing sends the decision with the terms'
		// version (settermsofuse, answered by the mock) and the startup goes on.
		// The mock keeps the version agreed to: the same player's next start goes to the board without the popup.
		[Fact]
		public void TheTermsOfUseAgreedToAtTheFirstStartAreSentAndTheStartupGoesOn()
		{
			var terms = MockConfiguration.Instance.TermsOfUseMockConfiguration;
			terms.IsActive = true;
			try
			{
				var run = GameRun.Start(120);
				Assert.Contains("By playing you agree", GameObject.Find(Popups + "Popup_GDPR(Clone)/_termsText").GetComponent<Text>().text);
				Assert.False(run.Get<IBKLoadingService>().IsLoaded);

				run.Back();
				run.Frames(10);
				run.Click(Popups + "Popup_GDPR(Clone)/Agree");
				run.Frames(300);

				var userTerms = run.Get<IUserTermsService>();
				Assert.Equal(TermsOfUseStatusType.Agree, userTerms.CurrentTermsDecision);
				Assert.Equal("1.0.0", userTerms.TermsOfUseSettings.TermVersion);
				Assert.True(run.Logged("Comms: Sending settermsofuse"));
				Assert.Null(GameObject.Find(Popups + "Popup_GDPR(Clone)"));
				Assert.True(run.Get<IBKLoadingService>().IsLoaded);
				Assert.Equal("1.0.0", MockServerPlayerData.GetPlayerData(GameRun.MockPlayer).AgreedTermsOfUseVersion);

				run = GameRun.Preloader(false);
				run.Frames(300);
				Assert.Null(GameObject.Find(Popups + "Popup_GDPR(Clone)"));
				Assert.True(run.Get<IBKLoadingService>().IsLoaded);
			}
			finally
			{
				terms.IsActive = false;
			}
		}

		// With the device offline, the Facebook start asks for the connection (NoConnection). Trying again while still offline
		// (a harmless mistake that the popup checks for) keeps it, counting down; back online and the countdown over, trying again
		// closes it and the game reconnects (ReconnectCommand): the login choice shows again.
		[Fact]
		public void OfflineAtTheStartTheNoConnectionPopupReconnectsOnceTheDeviceIsBackOnline()
		{
			var run = GameRun.Preloader();
			UnityPlayer.InternetReachability = NetworkReachability.NotReachable;
			run.Click(FacebookButton);
			run.Frames(60);
			const string popup = Popups + "Popup_NoConnection(Clone)";
			Assert.NotNull(GameObject.Find(popup + "/tryAgainText"));

			run.Click(popup + "/tryAgainButton");
			run.Frames(30);
			Assert.Equal(1, run.Get<IConnectivityService>().ConnectionRetryCount);
			Assert.Null(GameObject.Find(popup + "/tryAgainText"));
			Assert.Equal("00:10", GameObject.Find(popup + "/tryAgainTimer").GetComponent<Text>().text);

			UnityPlayer.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			run.Frames(300);
			run.Click(popup + "/tryAgainButton");
			run.Frames(60);

			Assert.Null(GameObject.Find("Game"));
			Assert.NotNull(GameObject.Find(GameRun.DeviceButton));
		}

		// The same as a guest: offline, the guest start's login is not sent and NoConnection shows; back online, trying again closes it and
		// the login held back is sent again (GameServerMediatorService): the startup goes on to the board.
		[Fact]
		public void OfflineAtAGuestStartTheLoginIsSentOnceTheDeviceIsBackOnline()
		{
			var run = GameRun.Preloader();
			UnityPlayer.InternetReachability = NetworkReachability.NotReachable;
			run.Click(GameRun.DeviceButton);
			run.Frames(60);
			const string popup = Popups + "Popup_NoConnection(Clone)";
			Assert.NotNull(GameObject.Find(popup + "/tryAgainText"));
			Assert.False(run.Logged("Comms: Sending login"));

			UnityPlayer.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			run.Click(popup + "/tryAgainButton");
			run.Frames(300);

			Assert.True(run.Logged("Comms: Sending login"));
			Assert.Null(GameObject.Find(popup));
			Assert.True(run.Get<IBKLoadingService>().IsLoaded);
			Assert.NotNull(GameObject.Find("Game/UICanvas/EngageButton"));
		}

		// The guest out of rolls is offered to connect Facebook with its rewards (the login settings' connect bonuses); connecting
		// logs out to a Facebook start (ReconnectAsFacebookCommand, through the preloader), whose Facebook login the SDK stand-in
		// refuses: the CantConnectFacebook popup holds the loading, and "guest" starts as a guest again, up to the board.
		[Fact]
		public void TheFacebookConnectOfferLeadsToTheSignInsRefusalAndBackToAGuestStart()
		{
			var run = GameRun.Start(300);
			run.Click("Game/UICanvas/Popup_TwitterShare(Clone)/CloseButton");
			run.Frames(30);
			run.Get<IPlayerModel>().Energy = 0;
			run.Click("Game/UICanvas/EngageButton");
			run.Frames(30);
			const string offer = Popups + "Popup_FacebookConnect(Clone)/RewardsDialog/Rewards(Clone)/";
			Assert.Equal("+" + run.Get<ILoginSettingsModel>().GetFacebookConnectBonuses().PremiumCurrency, GameObject.Find(offer + "Gems").GetComponent<Text>().text);

			run.Click(offer + "Connect");
			run.Frames(60);
			const string refused = Popups + "Popup_CantConnectFacebook(Clone)";
			Assert.Equal(BKSessionType.Facebook, run.Get<BKLoadingContext>().SessionType);
			Assert.True(run.Logged("FacebookLoginCommand: Failed connecting to facebook"));
			Assert.NotNull(GameObject.Find(refused));
			Assert.False(run.Get<IBKFacebookService>().IsLoggedIn);
			Assert.False(run.Get<IBKLoadingService>().IsLoaded);

			run.Click(refused + "/guestButton");
			run.Frames(300);
			Assert.Equal(BKSessionType.Device, run.Get<BKLoadingContext>().SessionType);
			Assert.True(run.Get<IBKLoadingService>().IsLoaded);
			Assert.Null(GameObject.Find("Preloader"));
		}

		// The game's own tutorial settings as CheckStartTutorialCommand reads them (the shipped configuration skips the tutorial);
		// the first start plays the tutorial from the given step (-1: from the saved step, the first for a new player). The cash
		// tutorial's prices (the first quest's 390 cash: 13 tiles passed at 30) are those of the gains before the progression
		// changes, which the mock's own throws give (the feature flag PreProgressionChanges, which the tutorial's mock reads); the
		// no-cash tutorial (the feature flag NoCashMode) is the sequence that the first commit's data lets end.
		private static GameRun StartTutorial(int fromStep, Func<GameRun, bool> until, bool noCash = false)
		{
			var tutorial = ConfigurationSettings.Instance.Data.GetConfigurable<TutorialConfiguration>();
			var flags = ConfigurationSettings.Instance.Data.GetConfigurable<FeatureFlagsConfiguration>();
			tutorial.SkipTutorial = false;
			tutorial.StartTutorialStepNumber = fromStep;
			flags.PreProgressionChanges = !noCash;
			flags.NoCashMode = noCash;
			try
			{
				var run = GameRun.Start(60);
				for (int i = 0; i < 100 && !until(run); i++) run.Frames(10);
				return run;
			}
			finally
			{
				tutorial.SkipTutorial = true;
				tutorial.StartTutorialStepNumber = -1;
				flags.PreProgressionChanges = false;
				flags.NoCashMode = false;
			}
		}

		// The tutorial's second step shows the avatar choice (the login's tutorial avatars, drawn at random); its Select button
		// takes the avatar drawn: the tutorial's server (TutorialMockServer) saves it at setappearance.
		[Fact]
		public void TheTutorialsAvatarChoiceIsSavedThroughSetAppearance()
		{
			const string choice = "Game/UICanvas/ChooseAvatarPanel/ChooseAvatarProxy(Clone)/";
			var run = StartTutorial(-1, r => GameObject.Find(choice + "Select") != null && GameObject.Find(choice + "Select").GetComponent<Button>().interactable);
			var tutorial = run.Get<ITutorialModel>().TutorialState;
			Assert.Null(tutorial.SelectedAvatar);

			run.Click(choice + "Select");
			for (int i = 0; i < 30 && !run.Logged("TutorialServer: Sending setappearance"); i++) run.Frames(10);
			run.Frames(10);

			Assert.NotNull(tutorial.SelectedAvatar);
			Assert.Contains(tutorial.SelectedAvatar.Value, tutorial.AvailableAvatarIds);
			Assert.Equal(tutorial.SelectedAvatar.Value, MockServerPlayerData.GetPlayerData("tutorial_player").PlayerData.Avatar);
			Assert.Null(GameObject.Find("Game/UICanvas/ChooseAvatarPanel"));
		}

		// On the tutorial's step of the second remote visit (started there through the tutorial settings' start step), the first
		// roll asks a guest for a name (EnterName). An empty name is refused with the warning (a harmless mistake); a name of three
		// letters or more closes the popup and becomes the player's name, which the side menu greets and the login at the tutorial's end sends.
		[Fact]
		public void TheTutorialsNamePopupRefusesAnEmptyNameAndTakesAGoodOne()
		{
			const string popup = "Game/UICanvas/Popup_EnterName(Clone)/";
			var run = StartTutorial(16, r => r.Get<IBKLoadingService>().IsLoaded);
			run.Click("Game/UICanvas/EngageButton");
			for (int i = 0; i < 60 && GameObject.Find(popup + "goButton") == null; i++) run.Frames(10);

			run.Click(popup + "goButton");
			run.Frames(10);
			Assert.NotNull(GameObject.Find(popup + "warningMessage"));
			Assert.NotNull(GameObject.Find(popup));

			run.Type(popup + "input", "Tester");
			run.Click(popup + "goButton");
			run.Frames(30);
			Assert.Null(GameObject.Find(popup));
			Assert.Equal("Tester", run.Get<ITutorialModel>().TutorialState.ChosenPlayerName);
			Assert.Equal("Tester", run.Get<IPlayerModel>().Name);
			Assert.Equal("HELLO, TESTER!", GameObject.Find("Game/UICanvas/SidePanel/MainMenu/_playerNameText").GetComponent<Text>().text);
		}

		private static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		// The no-cash tutorial from its start to its end: the avatar chosen, the engage button rolls the tutorial server's baked
		// throws, the bubble that the tutorial shows is bought (the first house, the police station, the train station), the first
		// visitors come, the train takes the player to a remote board (gotoboard) whose rolls (throwdiceother) land on an occupy mini
		// game (its UI clicked) and home again; the second visitor's jail fine is collected and the town hall's quest expands the board;
		// the second remote visit asks for the name (EnterName) and its piggy bank mini game is clicked; at home the steal panel's first
		// king is chosen, the card comes, and TutorialCompletedCommand logs in to the regular mock: the regular HUD shows.
		[Fact]
		public void TheTutorialPlaysFromTheAvatarChoiceToItsEnd()
		{
			const string quests = "Game/UICanvas/QuestPanel";
			const string name = "Game/UICanvas/Popup_EnterName(Clone)/";
			const string steal = "Game/UICanvas/StealPanel/_playerSelectionContainer/StealPlayerSelectPanel(Clone)/Select";
			var run = StartTutorial(-1, r => GameObject.Find("Game/UICanvas/ChooseAvatarPanel/ChooseAvatarProxy(Clone)/Select") != null, true);
			run.Frames(60);
			run.Click("Game/UICanvas/ChooseAvatarPanel/ChooseAvatarProxy(Clone)/Select");
			var tutorial = run.Get<ITutorialModel>().TutorialState;
			int rollsAfterCard = -1;
			run.Get<BoardKings.Cards.Signals.CardDismissedSignal>().AddListener(() => rollsAfterCard = run.Get<IPlayerModel>().Energy);
			for (int i = 0; i < 100 && !tutorial.IsTutorialFinished; i++)
			{
				// a roll, a walk or a camera move of the tutorial's takes its time; the bubbles are the tutorial's (the mayor bunny's, which
				// shows after the town hall's build and whose button does nothing on the tutorial, is not)
				run.Frames(300);
				var buy = GameObject.Find(quests) == null ? null : GameObject.Find(quests).GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "BuyButton" && b.interactable && !PathOf(b.transform).Contains("MayorBunnyQuest"));
				if (buy != null) run.Click(PathOf(buy.transform));
				else if (GameObject.Find("Game/UICanvas/_miniGameUI") != null) run.Click("Game/UICanvas/_miniGameUI");
				else if (GameObject.Find("Game/UICanvas/MiniGamePiggyBankUI(Clone)") != null) run.Click("Game/UICanvas/MiniGamePiggyBankUI(Clone)");
				else if (GameObject.Find(name + "goButton") != null)
				{
					run.Type(name + "input", "Tester");
					run.Click(name + "goButton");
				}
				else if (GameObject.Find(steal) != null) run.Click(steal);
				else run.Click("Game/UICanvas/EngageButton");
			}
			run.Frames(60);

			Assert.True(tutorial.IsTutorialFinished);
			Assert.True(run.Logged("TutorialServer: Sending gotoboard"));
			Assert.True(run.Logged("TutorialServer: Sending piggybankminigame"));
			Assert.True(run.Logged("TutorialServer: Sending carrotkingminigame"));
			// the rolls card's gain (TutorialConsts.EnergyCardData) gives the rolls that the tutorial's throws left at none
			Assert.Equal(TutorialConsts.EnergyCardData.GainedResources.Energy, rollsAfterCard);
			Assert.DoesNotContain(run.Log, line => line.StartsWith("Exception: "));
			// the next login after the tutorial server's last request goes to the regular mock
			Assert.True(run.Log.FindLastIndex(l => l.Contains("Comms: Sending login")) > run.Log.FindLastIndex(l => l.Contains("TutorialServer: Sending")));
			// the login at the tutorial's end sends the name chosen, which the mock keeps and the side menu greets
			Assert.Equal("Tester", run.Get<LoginContext>().ChosenPlayerName);
			Assert.Equal("HELLO, TESTER!", GameObject.Find("Game/UICanvas/SidePanel/MainMenu/_playerNameText").GetComponent<Text>().text);
			Assert.False(run.Get<IPlayerModel>().IsOnTutorial);
			var board = MockServerPlayerData.GetPlayerData("tutorial_player").BoardData;
			Assert.Equal(1, board.Buildings[TutorialConsts.FIRST_BUILDING_INDEX].Level);
			Assert.NotNull(GameObject.Find("Game/UICanvas/MainPanel/StoreButton"));
			Assert.NotNull(GameObject.Find("Game/UICanvas/MainPanel/QuestsButton"));
			// home, the remote owner's bar and the jail panel are closed as after a regular return: the engage button's own-board state
			// (the remote board's state closed the bar on its exit) and the panel's exit played, which hides it
			Assert.IsType<BoardKings.Game.EngageButton.LocalBoardEngageButtonState>(UnityEngine.Object.FindObjectOfType<BoardKings.EngageButton.EngageButtonMediator>().CurrentState);
			Assert.True(UnityEngine.Object.FindObjectOfType<BoardKings.GUI.GetOutOfJailPanel.GetOutOfJailProxy>().PanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("Vignette_Exit"));
		}
	}
}
