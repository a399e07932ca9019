/*
 * Facebook access for the game: setup, login and logout, the user's data and token, playing
 * friends, profile pictures and friend invites, with each async call returned as a strange
 * promise.
 */
using System.Collections.ObjectModel;
using BoardKings.Building;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Data;
using BoardKings.Player;
using BoardKings.Utils;
using MideRel.Facebook.DataTypes;
using MideRel.Facebook.DataTypes.SdkCallResults;
using strange.extensions.promise.api;
using UnityEngine;
using BoardKings.External.Facebook.Processors.Login;
using BoardKings.External.Facebook.Processors.UserData;
using MideRel.Analytics;
using BoardKings.DeepLink;

namespace BoardKings.External.Facebook
{
    public interface IBKFacebookService
    {
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        /// <summary>
        /// Writable, unlike the other state properties here, so callers can change it.
        /// </summary>
        bool IsRequestInvitableFriendsPermission { get; set; }
        bool FacebookLocationEnabled { get; }
        FacebookFullUserData UserData { get; }
        string CurrentAccessToken { get; }
        ReadOnlyCollection<BasePlayer> PlayingFriends { get; }

        /// <summary>
        /// The promise resolves with the picture as a Unity Sprite, looked up by the Facebook id.
        /// </summary>
        strange.extensions.promise.api.IPromise<Sprite> LoadProfilePictureByFacebookId(string facebookId);
        strange.extensions.promise.api.IPromise Initialize();
        strange.extensions.promise.api.IPromise Login();
        strange.extensions.promise.api.IPromise Logout();
        strange.extensions.promise.api.IPromise<FacebookSdkAppRequestResult> InviteFriends();
        /// <summary>
        /// The array form names the recipients; both overloads resolve with the SDK's app request
        /// result.
        /// </summary>
        strange.extensions.promise.api.IPromise<FacebookSdkAppRequestResult> InviteFriends(string[] friendsToInvite);
        bool IsFriend(BasePlayer player);
        bool IsFacebookFriend(BasePlayer player);
    }
}
