using System.Collections.Generic;
using BoardKings.External.Facebook.Data;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.GUI.Invite;
using BoardKings.GUI.Popup;
using BoardKings.Player;
using MideRel.Facebook.DataTypes.Json;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BoardKings.Tests
{
	// Social features: the models and popups bound as the game context binds them, and the game's MockServer
	// (created and injected as GameServerCommunicatorMock does) answering their requests, on fresh PlayerPrefs.
	public class SocialTests
	{
		private static T Bound<TImpl, T>() where TImpl : T
		{
			PlayerPrefs.DeleteAll();
			var binder = new InjectionBinder();
			binder.Bind<T>().To<TImpl>().ToSingleton();
			return binder.GetInstance<T>();
		}

		// Friends already invited are not offered again on the next load; all invited once none is left.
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
	}
}
