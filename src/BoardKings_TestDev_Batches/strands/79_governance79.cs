using System.Collections.ObjectModel;
using BoardKings.Building;
using BoardKings.External.Facebook;
using BoardKings.External.Facebook.Commands;
using BoardKings.External.Facebook.Commands.Login;
using BoardKings.External.Facebook.Commands.RequestFriends;
using BoardKings.External.Facebook.Commands.UserData;
using BoardKings.External.Facebook.Data;
using BoardKings.Game.Manager;
using BoardKings.Player;
using BoardKings.Utils;
using LorvaTro;
using LorvaTro.Async;
using LorvaTro.Extensions;
using LorvaTro.Utils;
using MideRel.Facebook.Common;
using MideRel.Facebook.DataTypes;
using MideRel.Facebook.DataTypes.GraphApiTypes;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Facebook.Interfaces;
using RSG;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.External.Facebook.Processors.Login;
using BoardKings.External.Facebook.Processors.UserData;
using BoardKings.Localization;
using MideRel.Facebook.Interfaces.AccessRights;
using MideRel.Analytics.Interfaces;
using BoardKings.Requirements;
using BoardKings.Monetization;
using BoardKings.User.Data;
using MideRel.Analytics;
using BoardKings.DeepLink;
using BoardKings.Localization.Data;

namespace BoardKings.External.Facebook
{
    public interface IBKFacebookService
    {
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        bool IsRequestInvitableFriendsPermission { get; set; }
        bool FacebookLocationEnabled { get; }
        FacebookFullUserData UserData { get; }
        string CurrentAccessToken { get; }
        ReadOnlyCollection<BasePlayer> PlayingFriends { get; }

        strange.extensions.promise.api.IPromise<Sprite> LoadProfilePictureByFacebookId(string facebookId);
        strange.extensions.promise.api.IPromise Initialize();
        strange.extensions.promise.api.IPromise Login();
        strange.extensions.promise.api.IPromise Logout();
        strange.extensions.promise.api.IPromise<FacebookSdkAppRequestResult> InviteFriends();
        strange.extensions.promise.api.IPromise<FacebookSdkAppRequestResult> InviteFriends(string[] friendsToInvite);
        bool IsFriend(BasePlayer player);
    }
}
