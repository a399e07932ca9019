/*
 * Starts caching profile pictures for the logged-in Facebook user and each playing friend. Either
 * way, it leaves a promise in LoginContext: the provider's caching promise, or, when Facebook
 * isn't ready, one already dispatched so waiters continue at once.
 */
using System.Collections.Generic;
using BoardKings.External.Facebook;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Logs;
using BoardKings.Player.Profile;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class CacheFriendsPicturesCommand : Command
	{
		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; private set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		public override void Execute()
		{
			if (IsInValidState())
			{
				// These are parallel lists, so URL i belongs to id i, with the user at index 0.
				List<string> imageUrls = new List<string>();
				List<string> facebookIds = new List<string>();
				// The URL is null when the picture has no Data, and it is passed on as is.
				imageUrls.Add(GetPlayingFriendPictureUrl(BKFacebookService.UserData.PictureData));
				facebookIds.Add(BKFacebookService.UserData.ScopedId);
				foreach (FacebookFriend friend in BKFacebookService.UserData.PlayingFriends.Friends)
				{
					imageUrls.Add(GetPlayingFriendPictureUrl(friend.PictureData));
					facebookIds.Add(friend.ScopedId);
				}
				LoginContext.FriendsProfilePictureCachingPromise = ProfilePictureProvider.CachePlayers(imageUrls.ToArray(), facebookIds.ToArray());
			}
			else
			{
				LoginContext.FriendsProfilePictureCachingPromise = new strange.extensions.promise.impl.Promise();
				LoginContext.FriendsProfilePictureCachingPromise.Dispatch();
			}
		}

		/// <summary>
		/// Returns false quietly when the service is not initialized or not logged in. Being logged
		/// in without user data also returns false, but logs a warning.
		/// </summary>
		private bool IsInValidState()
		{
			if (!BKFacebookService.IsInitialized || !BKFacebookService.IsLoggedIn)
			{
				return false;
			}
			if (BKFacebookService.UserData == null)
			{
				BKLoggingService.Log("User data is empty while Facebook is in a vaild state", LogLevelType.Warn);
				return false;
			}
			return true;
		}

		private string GetPlayingFriendPictureUrl(FacebookPicture playingFriend)
		{
			return playingFriend.Data?.Url;
		}
	}
}
