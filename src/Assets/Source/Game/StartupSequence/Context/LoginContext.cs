using System;
using BoardKings.Game.StartupSequence.Data.Enums;
using BoardKings.Game.Communication;
using BoardKings.PlayerAccount.Data.Models;
using BoardKings.Game.StartupSequence.Providers;
using BoardKings.External.Facebook;
using UnityEngine.SceneManagement;
using BoardKings.Game.FeatureFlags;
using InfraClient.Logging;
using MideRel.Logs;
using BoardKings.Logs;
using BoardKings.Building.BuildingLoader.AssetBundles;
using UnityEngine;
using BoardKings.External.Facebook.Services;
using BoardKings.Utils.Monitoring;
using MideRel.Configuration.Interfaces;
using BoardKings.Transitions;
using BoardKings.Building.BuildingLoader.ProxyCached;
using MideRel.Configuration;
using BoardKings.Game.Data.Services;
using BoardKings.Build;
using BoardKings.Analytics.Events;
using BoardKings.Analytics;
using BoardKings.Resources;
using BoardKings.Game.StartupSequence.Commands;
using BoardKings.Routines;
using BasicTools.Definitions;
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

		#endregion

		#region Startup Sequence Flags ( Needed for Analytics )

		public bool PreTutorialLoginOccured { get; set; }

		public bool JustFinishedTutorial { get; set; }

		public bool RecivedFacebookReward { get; set; }

		public bool LoginSequenceFinished { get; set; }

		#endregion
	}
}
