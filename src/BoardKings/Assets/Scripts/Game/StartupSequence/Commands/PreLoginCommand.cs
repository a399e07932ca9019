/*
 * Downloads a prelogin JSON file from the static files server, at a path built from the repository
 * URL, the build bundle version and a configured file name, and copies its values into
 * configuration objects, feature flags, loading tips and the Facebook service. InternalExecute
 * puts a new promise on LoginContext before the request starts. HandleResponse dispatches that
 * promise after the data is processed. OnFailure retries once and then reports failure on it. The
 * retry counter, URL, forced-fail flag and promise are kept in fields because they are read again
 * from the asynchronous callbacks. Success and final failure both send a preloading analytics
 * event, after any cached preload events; final failure also shows a critical popup.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.External.Facebook;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Configuration;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Preloader;
using BoardKings.Preloader.Signals;
using BoardKings.Services;
using BoardKings.Utils;
using MideRel.InfraClient.Logging;
using MideRel.InfraClient.Logging.Configuration;
using BoardKings.Utils.Web;
using MideRel.Configuration;
using MideRel.Configuration.BuiltIn;
using MideRel.Extensions;
using MideRel.Utils;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class PreLoginCommand : BaseStartupCommand
	{
		/// <summary>
		/// Passed to HandleResponse for every successful download, since the loader gives back only
		/// the text and no status code.
		/// </summary>
		private const int OK_RESPONSE_CODE = 200;
		private const float DEFAULT_TIMEOUT = 20f;
		/// <summary>
		/// One retry allows at most two requests, the first plus one repeat, before the fallback
		/// runs.
		/// </summary>
		private const int DEFAULT_MAX_RETRIES = 1;

		private const string UNABLE_TO_DESERIALIZE_ERROR = "Unable to deserialize the received JSON";

		/// <summary>
		/// Created fresh on each execution and also stored on LoginContext, so later startup steps
		/// wait on this same instance.
		/// </summary>
		private Promise _preLoginPromise;
		private int _currentRetries;
		private string _preLoginJSONUrl;
		/// <summary>
		/// Kept in a field because the forced failure is applied only once a response arrives,
		/// inside HandleResponse.
		/// </summary>
		private bool _forceFail;

		[Inject]
		public LoadLoadingTipsSignal LoadLoadingTipsSignal { get; private set; }

		[Inject]
		public BKLoadingContext LoadingContext { get; private set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; private set; }

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		protected override void InternalExecute(bool forceFail)
		{
			// Both values are reset on each execution, so a repeated run gets its own retry.
			_forceFail = forceFail;
			_currentRetries = 0;

			StaticFilesServerConfiguration staticFilesServerConfiguration = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();
			BuildConfiguration build = ConfigurationManager.GetConfiguration<BuildConfiguration>();

			// The result has the form RepositoryUrl/BundleVersion/ followed by PreLoginFileName;
			// the trailing slash ends the version segment before the file name is combined onto
			// it.
			_preLoginJSONUrl = UrlUtils.CombineUriToString(staticFilesServerConfiguration.RepositoryUrl, build.BundleVersion) + "/";
			_preLoginJSONUrl = UrlUtils.CombineUriToString(_preLoginJSONUrl, staticFilesServerConfiguration.PreLoginFileName);

			_preLoginPromise = new Promise();
			// The promise is published before the request, so anything waiting on LoginContext has
			// a promise to attach to even if the download fails at once.
			LoginContext.PreLoginPromise = _preLoginPromise;

			RequestJson(_preLoginJSONUrl);
		}

		private void RequestJson(string url)
		{
			WebUtils.LoadAsset(url, DEFAULT_TIMEOUT, true)
					.Then((www) =>
					{
						HandleResponse(OK_RESPONSE_CODE, www.text);
						// Full progress is reported after HandleResponse returns, including when a
						// forced failure was routed to OnFailure inside it.
						LoadingService.ReportProgress<PreLoginCommand>(1.0f);
					})
					.Catch((exception) =>
					{
						// No HTTP status is available on this path, so 0 is passed as the response
						// code.
						OnFailure(0, exception);
					});
		}

		private void HandleResponse(int responseCode, string loadedText)
		{
			// A forced failure still waits for a real download and then goes through the normal
			// retry path. With one retry allowed, the second response fails as well and reaches
			// the fallback.
			if (_forceFail)
			{
				OnFailure(responseCode, new Exception(FORCE_FAIL_MESSAGE));
				return;
			}

			string jsonString = loadedText;
			PreLoginData preLoginData = new PreLoginData();
			// Half progress is reported once the text has arrived and before parsing, and the
			// success path then raises it to 1.0.
			LoadingService.ReportProgress<PreLoginCommand>(0.5f);
			// Preconfigured values are set first because FromJsonOverwrite changes only the fields
			// present in the JSON, so any key missing from the file keeps its preconfigured value.
			preLoginData.InitializePreconfiguredValues(ConfigurationManager, FeatureFlagsModel, BKFacebookService);
			JsonUtility.FromJsonOverwrite(jsonString, preLoginData);
			ProcessPreLoginData(preLoginData);

			ReportToPreloadingAnalytics(true);

			// The promise is dispatched only after every configuration update and the analytics
			// report have run.
			_preLoginPromise.Dispatch();
		}

		private void OnFailure(int responseCode, Exception ex)
		{
			// Example with DEFAULT_MAX_RETRIES = 1: the first failure raises _currentRetries from
			// 0 to 1 and requests again. A second failure finds 1 < 1 false and falls through to
			// the fallback.
			if (_currentRetries < DEFAULT_MAX_RETRIES)
			{
				_currentRetries++;
				RequestJson(_preLoginJSONUrl);
				return;
			}

			OnFallBack();

			ReportToPreloadingAnalytics(false, responseCode, ex);

			// The popup is shown and the analytics report sent before the promise fails, so they
			// run before any failure handlers attached to the promise.
			_preLoginPromise.ReportFail(ex);
		}

		private void OnFallBack()
		{
			// The popup shows the client error code for PreloginDataFailed with sub-code 0,
			// whatever response code or exception caused the failure.
			ShowPopupData data = new ShowPopupData(PopupType.SomethingWrong,
					ErrorCodeUtils.GetClientErrorCode(ClientReportableEventType.PreloginDataFailed, 0), PopupPriorityType.Critical);
			ShowPopupSignal.Dispatch(data);
		}

		private void ProcessPreLoginData(PreLoginData preLoginData)
		{
			UpdateFeatureFlags(preLoginData);
			UpdateLoadingTips(preLoginData);
			UpdateAnalyticsConfiguration(preLoginData);
			UpdateInfraConfigurationData(preLoginData);
			UpdateFPSMonitoringConfiguration(preLoginData);
			UpdateBuildingAssetBundleConfiguration(preLoginData);
			UpdateRootBuildingCacheConfiguration(preLoginData);
			UpdateFacebookPermissions(preLoginData);
			UpdateVideoRewardConfigurationData(preLoginData);
			UpdateFacebookConfiguration(preLoginData);
			UpdateCommunityLinks(preLoginData);
			UpdateCustomFlags(preLoginData);

			// Reinitialization runs only when an IInfraLoggingService is bound. It comes after
			// UpdateInfraConfigurationData, so the service is initialized with the newly written
			// settings.
			if (injectionBinder.GetBinding<IInfraLoggingService>() != null)
			{
				ReInitializeInfraLoggingService();
			}
		}

		private void UpdateFacebookConfiguration(PreLoginData preLoginData)
		{
			BKFacebookConfiguration facebookConfiguration = ConfigurationManager.GetConfiguration<BKFacebookConfiguration>();
			facebookConfiguration.IsOpenGraphEnabled = preLoginData.UseFacebookOpenGraph;

			// A null or empty invite id leaves the existing configured value in place.
			if (!preLoginData.FacebookOpenGraphInviteId.IsNullOrEmpty())
			{
				facebookConfiguration.FacebookOpenGraphInviteId = preLoginData.FacebookOpenGraphInviteId;
			}

			facebookConfiguration.FacebookLocationPermission = preLoginData.FacebookLocationPermission;
			bool useLocationService = facebookConfiguration.FacebookLocationPermission;

			// The user_location permission is added as optional only when the prelogin data
			// enables location; false adds nothing and removes nothing.
			if (useLocationService)
			{
				FacebookConsts.AddAdditionalPermission(MideRel.Facebook.DataTypes.Permissions.FacebookPermissionName.user_location,
						MideRel.Facebook.DataTypes.Permissions.FacebookPermissionPriority.Optional);
			}
		}

		private void UpdateVideoRewardConfigurationData(PreLoginData preLoginData)
		{
			VideoReward.BKVideoRewardConfiguration configuration = ConfigurationManager.GetConfiguration<VideoReward.BKVideoRewardConfiguration>();
			configuration.Enabled = preLoginData.RewardVideoEnabled;
			configuration.ExtraNudgeRollThreshold = preLoginData.RewardVideoLowEnergyThreshold;
			configuration.SupersonicVideoRewardTimeout = preLoginData.RewardVideoSupersonicRewardTimeout;
		}

		private void UpdateFacebookPermissions(PreLoginData preLoginData)
		{
			BKFacebookService.IsRequestInvitableFriendsPermission = preLoginData.FacebookRequestInvitableFriends;
		}

		private void UpdateTwitterSettings(PreLoginData preLoginData)
		{
			Twitter.TwitterConfiguration configuration = ConfigurationManager.GetConfiguration<Twitter.TwitterConfiguration>();

			if (preLoginData.TwitterShareText != null)
			{
				configuration.MarkAsOverwritten();
				configuration.TweetText = preLoginData.TwitterShareText;
			}

			if (preLoginData.TwitterShareURL != null)
			{
				configuration.MarkAsOverwritten();
				configuration.TweetURL = preLoginData.TwitterShareURL;
			}
		}

		private void UpdateFeatureFlags(PreLoginData preLoginData)
		{
			UpdateAnalyticsFeatureFlags(preLoginData);
		}

		private void UpdateAnalyticsFeatureFlags(PreLoginData preLoginData)
		{
			FeatureFlagsModel.PreloadingAnalytics = preLoginData.PreloadingAnalyticsEnabled;
			FeatureFlagsModel.GoogleCloudAnalytics = preLoginData.GoogleCloudAnalyticsEnabled;

			// Runs after both analytics flags are assigned, so reinitialization sees the new
			// values.
			BKAnalyticsManager.ReinitializeAnonymousTracking();
		}

		private void UpdateBuildingAssetBundleConfiguration(PreLoginData preLoginData)
		{
			Building.BuildingLoader.AssetBundles.BuildingLoaderAssetBundleConfiguration configuration = ConfigurationManager.GetConfiguration<Building.BuildingLoader.AssetBundles.BuildingLoaderAssetBundleConfiguration>();

			// Each field replaces its configured value only when it is non-null. The mapping lists
			// are copied into new List instances rather than shared with preLoginData.
			if (preLoginData.RegularBuildingAssetBundleMappings != null)
			{
				configuration.RegularBuildingAssetBundleMappings = new List<Building.BuildingLoader.AssetBundles.RegularBuildingAssetBundleMappingRecord>(preLoginData.RegularBuildingAssetBundleMappings);
			}
			if (preLoginData.DependencyBuildingAssetBundle != null)
			{
				configuration.DependencyBuildingAssetBundleMappings = new List<Building.BuildingLoader.AssetBundles.DependencyBuildingAssetBundleMappingRecord>(preLoginData.DependencyBuildingAssetBundle);
			}
			if (preLoginData.AssetBundleBaseUrl != null)
			{
				configuration.AssetBundleBaseUrl = preLoginData.AssetBundleBaseUrl;
			}
			if (preLoginData.RegularBuildingsFolderName != null)
			{
				configuration.RegularBuildingsFolderName = preLoginData.RegularBuildingsFolderName;
			}
			if (preLoginData.DependencyBuildingsFolderName != null)
			{
				configuration.DependencyBuildingsFolderName = preLoginData.DependencyBuildingsFolderName;
			}
		}

		private void UpdateRootBuildingCacheConfiguration(PreLoginData preLoginData)
		{
			Building.BuildingLoader.ProxyCached.RootBuildingCacheConfiguration configuration = ConfigurationManager.GetConfiguration<Building.BuildingLoader.ProxyCached.RootBuildingCacheConfiguration>();
			configuration.RootBuildingCacheEnabled = preLoginData.RootBuildingCacheEnabled;
			configuration.MaxRootBuildingCacheSize = preLoginData.RootBuildingCacheMaxSize;
		}

		private void UpdateAnalyticsConfiguration(PreLoginData preLoginData)
		{
			Analytics.BKAnalyticsConfiguration configuration = ConfigurationManager.GetConfiguration<Analytics.BKAnalyticsConfiguration>();
			configuration.DisableErrorReports = preLoginData.AnalyticsDisableErrorReports;
			configuration.ExcludedErrorCodes = preLoginData.AnalyticsExcludedErrorCodes;
		}

		private void UpdateFPSMonitoringConfiguration(PreLoginData preLoginData)
		{
			Utils.Monitoring.FPSMonitorConfiguration configuration = ConfigurationManager.GetConfiguration<Utils.Monitoring.FPSMonitorConfiguration>();
			// A true value turns FPS alerts off, but a false value leaves Enabled as it was. The
			// threshold is assigned in both cases.
			if (preLoginData.DisableFPSAlerts)
			{
				configuration.Enabled = false;
			}
			configuration.FPSAlertThreshold = preLoginData.LowFPSAlertThreshold;
		}

		private void UpdateCommunityLinks(PreLoginData preLoginData)
		{
			SettingsPanelConfiguration configuration = ConfigurationManager.GetConfiguration<SettingsPanelConfiguration>();

			// Each community link replaces the configured one only when it is non-empty.
			if (!preLoginData.FacebookCommunityLink.IsNullOrEmpty())
			{
				configuration.FacebookCommunityLink = preLoginData.FacebookCommunityLink;
			}
			if (!preLoginData.InstagramCommunityLink.IsNullOrEmpty())
			{
				configuration.InstagramCommunityLink = preLoginData.InstagramCommunityLink;
			}
			if (!preLoginData.TwitterCommunityLink.IsNullOrEmpty())
			{
				configuration.TwitterCommunityLink = preLoginData.TwitterCommunityLink;
			}
		}

		private void UpdateCustomFlags(PreLoginData preLoginData)
		{
			FeatureFlagsConfiguration configuration = ConfigurationManager.GetConfiguration<FeatureFlagsConfiguration>();
			configuration.FullWaitTrainTravel = preLoginData.FullWaitTrainTravel;
			configuration.LoadThemeImmediate = preLoginData.LoadThemeImmediate;
			configuration.InitialLookAhead = preLoginData.InitialLookAhead;
			configuration.WaitForInitialBuildings = preLoginData.WaitForInitialBuildings;
			configuration.SkipSmartPreload = preLoginData.SkipSmartPreload;
		}

		private void UpdateLoadingTips(PreLoginData preLoginData)
		{
			// An empty LoadingTips array still dispatches an empty list to the signal.
			List<LoadingTipItem> loadingTips = new List<LoadingTipItem>();

			foreach (string loadingTip in preLoginData.LoadingTips)
			{
				LoadingTipItem item = new LoadingTipItem(loadingTip);
				loadingTips.Add(item);
			}

			LoadLoadingTipsSignal.Dispatch(loadingTips);
		}

		private void UpdateInfraConfigurationData(PreLoginData preLoginData)
		{
			InfraLoggingConfiguration configuration = ConfigurationManager.GetConfiguration<InfraLoggingConfiguration>();
			configuration.GameId = preLoginData.GameId;
			configuration.Url = preLoginData.Url;
			configuration.MinLoggingLevel = preLoginData.MinLoggingLevel;
			configuration.MaxLogMessageLength = preLoginData.MaxLogMessageLength;
			configuration.IgnoredPhrases = preLoginData.IgnoredPhrases;
		}

		private void ReInitializeInfraLoggingService()
		{
			// Both configurations are read again from ConfigurationManager, so the service gets
			// the values written earlier in ProcessPreLoginData.
			InfraLoggingConfiguration configuration = ConfigurationManager.GetConfiguration<InfraLoggingConfiguration>();
			BuildConfiguration build = ConfigurationManager.GetConfiguration<BuildConfiguration>();
			IInfraLoggingService infraloggingService = injectionBinder.GetInstance<IInfraLoggingService>();
			infraloggingService.Initialize(configuration, build);
		}

		private void ReportToPreloadingAnalytics(bool didSucceed, int responseCode = 0, Exception failureException = null)
		{
			// Cached preload events are sent before the prelogin event, so they reach analytics
			// first.
			ReportCachedAnalyticsEvents();

			BKAnalyticsEventPreloginDataReceived preloginDataReceivedEvent = new BKAnalyticsEventPreloginDataReceived
			{
				IsReceived = didSucceed
			};

			// Error properties are filled in only on failure. The success path uses the default
			// code 0 and a null exception.
			if (!didSucceed)
			{
				PopulateErrorProperties(preloginDataReceivedEvent, ClientReportableEventType.PreloginDataFailed, failureException, responseCode);
			}

			ReportPreloadingAnalyticsEvent(preloginDataReceivedEvent);
		}

		private void ReportCachedAnalyticsEvents()
		{
			// A null or empty cache sends nothing.
			if (LoadingContext.CachedPreloadAnalyticsEvents.IsNullOrEmpty())
			{
				return;
			}

			foreach (BaseBKPreloadAnalyticsEvent cachedPreloadEvent in LoadingContext.CachedPreloadAnalyticsEvents)
			{
				ReportPreloadingAnalyticsEvent(cachedPreloadEvent);
			}
		}
	}
}
