using System.Linq;
using BoardKings.External.Facebook;
using BoardKings.Game;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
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

		// A7: Facebook's sign-in is refused here (the SDK stand-in): a Facebook start shows the CantConnectFacebook popup and holds
		// the loading; "connect" reconnects as Facebook (ReconnectAsFacebookCommand, through the preloader) and is refused again;
		// "guest" starts as a guest, up to the board.
		[Fact]
		public void AFacebookStartRefusedBySignInOffersToRetryOrToPlayAsAGuest()
		{
			var run = GameRun.Preloader();
			run.Click(FacebookButton);
			run.Frames(60);
			const string popup = Popups + "Popup_CantConnectFacebook(Clone)";
			Assert.NotNull(GameObject.Find(popup));
			Assert.False(run.Get<IBKFacebookService>().IsLoggedIn);
			Assert.False(run.Get<IBKLoadingService>().IsLoaded);

			run.Click(popup + "/connectButton");
			run.Frames(60);
			Assert.Equal(BKSessionType.Facebook, run.Get<BKLoadingContext>().SessionType);
			Assert.NotNull(GameObject.Find(popup));
			Assert.Equal(2, run.Log.Count(line => line.Contains("FacebookLoginCommand: Failed connecting to facebook")));

			run.Click(popup + "/guestButton");
			run.Frames(300);
			Assert.Equal(BKSessionType.Device, run.Get<BKLoadingContext>().SessionType);
			Assert.True(run.Get<IBKLoadingService>().IsLoaded);
			Assert.Null(GameObject.Find("Preloader"));
		}
	}
}
