using System;
using BoardKings.Game.Communication;
using BoardKings.External.Facebook;
using UnityEngine.SceneManagement;
using BoardKings.Game.FeatureFlags;
using MideRel.Logs;
using BoardKings.Logs;
using BoardKings.Building.BuildingLoader.AssetBundles;
using UnityEngine;
using MideRel.Configuration.Interfaces;
using BoardKings.Building.BuildingLoader.ProxyCached;
using MideRel.Configuration;
using BoardKings.Analytics.Events;
using BoardKings.Analytics;
using BoardKings.Game.StartupSequence.Commands;
using RSG;
using strange.extensions.promise.api;

namespace BoardKings.Game.StartupSequence.Context
{
	/// <summary>
	/// Holder for temporary login info
	/// </summary>
	public class LoginContext
	{

		#region Main Login Promise

		public RSG.IPromise PushPromise { get; set; }

		public string PushNotificationsToken { get; set; }

		public string FacebookId { get; set; }

		public string FacebookAccessToken { get; set; }

		public string ThirdPartyId { get; set; }

		public string FacebookBusinessToken { get; set; }

		public string CountryCode { get; set; }

		#endregion

		#region Login / Tutorial

		public ServerResponseLogin LoginResponse { get; set; }

		public int? SelectedAvatarId { get; set; }

		public string ChosenPlayerName { get; set; }

		#endregion

		#region Startup Sequence

		/// <summary>
		/// Promise for when the call to Facebook's APi returns to unblock the the startup sequence.
		/// </summary>
		public strange.extensions.promise.api.IPromise SocialLoginPromise{ get; set; }

		/// <summary>
		/// Promise for when the server prelogin finishes.
		/// </summary>
		public strange.extensions.promise.api.IPromise PreLoginPromise { get; set; }

		/// <summary>
		/// Promise for when the buildings of the current board are available.
		/// </summary>
		public RSG.IPromise BuildingAvailabilityPromise { get; set; }

		/// <summary>
		/// Promise for when the profile pictures of the player and the playing friends are cached.
		/// </summary>
		public strange.extensions.promise.api.IPromise FriendsProfilePictureCachingPromise { get; set; }

		/// <summary>
		/// Promise for when the opening sequence after login has played.
		/// </summary>
		public strange.extensions.promise.api.IPromise OpeningSequencePromise { get; set; }

		#endregion

		#region Startup Sequence Flags ( Needed for Analytics )

		public bool PreTutorialLoginOccured { get; set; }

		public bool JustFinishedTutorial { get; set; }

		public bool RecivedFacebookReward { get; set; }

		public bool LoginSequenceFinished { get; set; }

		#endregion
	}
}
