using System.Collections.Generic;
using BoardKings.External.Facebook.Data;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.ServerMock.Server;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Police.Communication;
using BoardKings.Steal.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Popup;
using BoardKings.LoginSettings;
using BoardKings.Player;
using MideRel.Facebook.DataTypes.Json;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// Social jobs: the models and popups bound as bindings-social.txt binds them, and the game's MockServer
	// (created and injected as GameServerCommunicatorMock does) answering the jobs' requests, on fresh PlayerPrefs.
	public class SocialTests
	{
		private static T Bound<TImpl, T>() where TImpl : T
		{
			PlayerPrefs.DeleteAll();
			var binder = new InjectionBinder();
			binder.Bind<T>().To<TImpl>().ToSingleton();
			return binder.GetInstance<T>();
		}

		// the mock server after the default player's login, and that login's answer
		private static MockServer LoggedIn(out ServerResponseLogin login)
		{
			PlayerPrefs.DeleteAll();
			MockServerPlayerData.ClearPlayerData("default dana");
			var binder = new InjectionBinder();
			binder.Bind<IInjectionBinder>().ToValue(binder);
			var server = new MockServer();
			binder.injector.Inject(server);
			login = server.MockLogin(new ServerRequestLogin { UDID = "device" });
			return server;
		}

		// D11: friends already invited are not offered again on the next load; all invited once none is left.
		[Fact]
		public void InvitedFriendsAreNotOfferedAgain()
		{
			var invitable = Bound<InvitableFriendsModel, IInvitableFriendsModel>();
			var user = new FacebookFullUserData
			{
				InvitableFriends = new FacebookFriendCollection
				{
					Friends = new[] { new FacebookFriend { ScopedId = "a", Name = "Ann" }, new FacebookFriend { ScopedId = "b", Name = "Ben" } }
				}
			};
			invitable.LoadFacebookFriends(user, true);
			invitable.SaveFriends(new List<string> { "a" });
			Assert.False(invitable.DidInviteAll);

			invitable.LoadFacebookFriends(user, false);
			Assert.Equal("Ben", Assert.Single(invitable.InvitableFriends).Name);

			invitable.SaveFriends(new List<string> { "b" });
			Assert.True(invitable.DidInviteAll);
		}

		// A5 (and every popup): a popup's named elements take the texts and visibility its mediator configures.
		[Fact]
		public void PopupConfigSetsNamedElementsOfThePopup()
		{
			var popup = new GameObject("PopupEnterName").AddComponent<PopupView>();
			var input = new GameObject("inputText");
			input.AddComponent<Text>();
			input.AddComponent<PopupElementView>();
			input.transform.SetParent(popup.transform);
			var warning = new GameObject("warningMessage");
			warning.AddComponent<PopupElementView>();
			warning.transform.SetParent(popup.transform);

			var config = new PopupConfig();
			config.SetText("inputText", "Bob");
			config.SetVisible("warningMessage", false);
			config.ApplyToPopup(popup);

			Assert.Equal("Bob", new PopupConfig().GetText("inputText", popup));
			Assert.False(popup.GetElement("warningMessage").gameObject.activeSelf);
		}

		// D4: stealing from the carrot king gains the king's share of coins, kept on the player's next login.
		[Fact]
		public void StealingFromTheKingGainsTheKingsShareOfCoins()
		{
			var server = LoggedIn(out var login);
			long keys = login.Player.Resources.Keys;

			var steal = server.MockStealFromKing(new ServerRequestSteal { StealIndex = 1 });
			var king = steal.VictimsPlayers[steal.KingPlayerIndex.Value];
			Assert.Equal(3, steal.VictimsPlayers.Length);
			Assert.Equal((long)(king.Resources.Keys * MockLoginSettings.GetDefaultLoginSettings().KingStealPercent), steal.GainedResources.Keys);

			Assert.Equal(keys + steal.GainedResources.Keys, server.MockLogin(new ServerRequestLogin { UDID = "device" }).Player.Resources.Keys);
		}

		// D5 and D6: paying the jail fine frees the player and costs the fine; the police's fines are collected once.
		[Fact]
		public void JailFineIsPaidOnceAndCollectedOnce()
		{
			var server = LoggedIn(out var login);
			var resources = login.Player.Resources;
			var fine = login.Player.CurrentJailFine;

			var paid = server.MockPayJailFine(new ServerRequestPayJailFine());
			Assert.Equal(resources - fine, paid.CurrentResources);

			var collected = server.MockCollectJailFine(new BaseServerRequest());
			Assert.Equal(fine, collected.GainedJailFineResources);
			Assert.Equal(resources, collected.CurrentResources);
			Assert.True(server.MockCollectJailFine(new BaseServerRequest()).GainedJailFineResources.IsZero);
		}
	}
}
