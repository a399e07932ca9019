using BoardKings.Game;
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

				run.Click(Popups + "Popup_GDPR(Clone)/AgreeButton");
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
	}
}
