using System.Linq;
using BoardKings.External.Facebook;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Terms;
using BoardKings.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// Jobs A3-A7 (issue 23) from the program's start: terms of use, tutorial, avatar and name, connection problems, Facebook.
	public class OnboardingTests
	{
		private const string Popups = "Game/UICanvas/PopupManager/_popupCanvas/";
		private const string FacebookButton = "Preloader/PreloaderUI/LoginControls/FacebookButton";

		// each test's player is new to the mock server
		public OnboardingTests()
		{
			MockServerPlayerData.ClearPlayerData("default dana");
		}

		// A3: with the mock's terms of use on, the first start stops at the GDPR popup with the terms' text that the static files
		// server holds; agreeing sends the decision with the terms' version (settermsofuse, answered by the mock) and the startup goes on.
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

				run.Click(Popups + "Popup_GDPR(Clone)/Agree");
				run.Frames(300);

				var userTerms = run.Get<IUserTermsService>();
				Assert.Equal(TermsOfUseStatusType.Agree, userTerms.CurrentTermsDecision);
				Assert.Equal("1.0.0", userTerms.TermsOfUseSettings.TermVersion);
				Assert.True(run.Logged("Comms: Sending settermsofuse"));
				Assert.Null(GameObject.Find(Popups + "Popup_GDPR(Clone)"));
				Assert.True(run.Get<IBKLoadingService>().IsLoaded);
			}
			finally
			{
				terms.IsActive = false;
			}
		}

		// A6: with the device offline, the Facebook start asks for the connection (NoConnection). Trying again while still offline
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

		// A7: the guest out of rolls is offered to connect Facebook with its rewards (the login settings' connect bonuses); connecting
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
	}
}
