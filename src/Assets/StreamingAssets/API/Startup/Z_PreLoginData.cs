/*
 * Holds pre-login settings: infra address, game id, logging limits, analytics and FPS options,
 * building asset-bundle mappings and cache settings, loading tips, social links and feature
 * toggles. Each value lives in a private snake_case field marked for Unity serialization and is
 * exposed through a plain get/set property. InitializePreconfiguredValues overwrites a subset of
 * them from configuration objects, the feature-flags model and the Facebook service, while the
 * rest keep whatever was loaded or assigned.
 */
using System;
using MideRel.InfraClient.Logging;
using MideRel.Logs;
using BoardKings.Logs;
using BoardKings.Building.BuildingLoader.AssetBundles;
using UnityEngine;
using MideRel.Configuration.Interfaces;
using BoardKings.Utils.Monitoring;
using BoardKings.Building.BuildingLoader.ProxyCached;
using MideRel.Configuration;
using BoardKings.External.Facebook;
using BoardKings.Game.FeatureFlags;
using BoardKings.VideoReward;
using Newtonsoft.Json;

namespace BoardKings.Game.StartupSequence.Context {
	/// <summary>
	/// Serializable plus SerializeField lets Unity's serializer read and write the private fields
	/// by their snake_case names, so renaming a field changes its serialized key.
	/// </summary>
	[Serializable]
	public class PreLoginData {

		[SerializeField]
		string infra_url;
		[SerializeField]
		string game_id;

		[SerializeField]
		LoggingLevelType min_logging_level;
		[SerializeField]
		int max_log_message_length;
		[SerializeField]
		string[] ignored_phrases;

		[SerializeField]
		bool analytics_disable_error_reports;
		[SerializeField]
		int[] analytics_excluded_error_codes;

		[SerializeField]
		bool disable_fps_alerts;
		[SerializeField]
		int low_fps_alert_threshold;

		/// <summary>
		/// Mapping records for regular buildings and for the buildings they depend on, exposed as
		/// RegularBuildingAssetBundleMappings and DependencyBuildingAssetBundle.
		/// </summary>
		[SerializeField]
		private RegularBuildingAssetBundleMappingRecord[] regular_building_asset_bundles;
		[SerializeField]
		private DependencyBuildingAssetBundleMappingRecord[] dependency_building_asset_bundles;

		[SerializeField]
		string asset_bundles_base_url;
		[SerializeField]
		string regular_buildings_asset_bundle_folder;
		[SerializeField]
		string dependency_buildings_asset_bundle_folder;
		/// <summary>
		/// Overwritten by InitializePreconfiguredValues from the asset-bundle loader configuration.
		/// </summary>
		[SerializeField]
		bool asset_bundles_feature_enabled;

		[SerializeField]
		int root_building_cache_max_size;
		[SerializeField]
		bool root_building_cache_enabled;

		[SerializeField]
		string[] loading_tips;

		[SerializeField]
		bool feature_flag_preloading_analytics;
		/// <summary>
		/// The field keeps this spelling because it is the serialized key; the property exposing it
		/// is GoogleCloudAnalyticsEnabled.
		/// </summary>
		[SerializeField]
		bool feature_flag_goolge_cloud_analytics;

		[SerializeField]
		bool facebook_request_invitable_friends;

		[SerializeField]
		bool reward_video_enabled;
		/// <summary>
		/// Filled from the video reward configuration's ExtraNudgeRollThreshold, not from a setting
		/// of the same name.
		/// </summary>
		[SerializeField]
		int reward_video_low_energy_threshold;
		[SerializeField]
		float reward_video_supersonic_reward_timeout;

		[SerializeField]
		bool use_facebook_open_graph;
		[SerializeField]
		string facebook_open_graph_invite_id;
		[SerializeField]
		string facebook_community_link;
		[SerializeField]
		string instagram_community_link;
		[SerializeField]
		string twitter_community_link;
		/// <summary>
		/// Exposed as FacebookLocationPermission rather than under a matching property name.
		/// </summary>
		[SerializeField]
		bool use_facebook_location;

		[SerializeField]
		string twitter_share_text;
		[SerializeField]
		string twitter_share_url;

		[SerializeField]
		bool full_wait_train_travel;
		[SerializeField]
		bool load_theme_immediate;

		/// <summary>
		/// These two fields also carry JsonProperty names on their properties below.
		/// </summary>
		[SerializeField]
		bool wait_for_initial_buildings;
		[SerializeField]
		bool skip_smart_preload;

		/// <summary>
		/// Copied from the feature-flags configuration's InitialLookAhead.
		/// </summary>
		[SerializeField]
		int initial_look_ahead;

		/// <summary>
		/// Properties only forward to the fields with no checks, so an empty, null or negative
		/// value is stored as given.
		/// </summary>
		public string Url { 
			get { return infra_url; }
			set { infra_url = value; }
		}

		public string GameId {
			get { return game_id; }
			set { game_id = value; }
		}

		public LoggingLevelType MinLoggingLevel {
			get { return min_logging_level; }
			set { min_logging_level = value; }
		}

		public int MaxLogMessageLength {
			get { return max_log_message_length; }
			set { max_log_message_length = value; }
		}

		public string[] IgnoredPhrases {
			get { return ignored_phrases; }
			set { ignored_phrases = value; }
		}

		public bool AnalyticsDisableErrorReports {
			get { return analytics_disable_error_reports; }
			set { analytics_disable_error_reports = value; }
		}

		public int[] AnalyticsExcludedErrorCodes {
			get { return analytics_excluded_error_codes; }
			set { analytics_excluded_error_codes = value; }
		}

		public bool DisableFPSAlerts {
			get { return disable_fps_alerts; }
			set { disable_fps_alerts = value; }
		}

		public int LowFPSAlertThreshold {
			get { return low_fps_alert_threshold; }
			set { low_fps_alert_threshold = value; }
		}
			
		public RegularBuildingAssetBundleMappingRecord[] RegularBuildingAssetBundleMappings {
			get { return regular_building_asset_bundles; }
			set { regular_building_asset_bundles = value; }
		}

		public DependencyBuildingAssetBundleMappingRecord[] DependencyBuildingAssetBundle {
			get { return dependency_building_asset_bundles; }
			set { dependency_building_asset_bundles = value; }
		}

		public string AssetBundleBaseUrl {
			get { return asset_bundles_base_url; }
			set { asset_bundles_base_url = value; }
		}

		public string RegularBuildingsFolderName {
			get { return regular_buildings_asset_bundle_folder; }
			set { regular_buildings_asset_bundle_folder = value; }
		}

		public string DependencyBuildingsFolderName {
			get { return dependency_buildings_asset_bundle_folder; }
			set { dependency_buildings_asset_bundle_folder = value; }
		}

		public bool BuildingAssetBundleFeatureEnabled {
			get { return asset_bundles_feature_enabled; }
			set { asset_bundles_feature_enabled = value; }
		}

		public int RootBuildingCacheMaxSize {
			get { return root_building_cache_max_size; }
			set { root_building_cache_max_size = value; }
		}

		public bool RootBuildingCacheEnabled {
			get { return root_building_cache_enabled; }
			set { root_building_cache_enabled = value; }
		}

		public string[] LoadingTips {
			get { return loading_tips; }
			set { loading_tips = value; }
		}

		public bool PreloadingAnalyticsEnabled {
			get { return feature_flag_preloading_analytics; }
			set { feature_flag_preloading_analytics = value; }
		}

		public bool GoogleCloudAnalyticsEnabled {
			get { return feature_flag_goolge_cloud_analytics; }
			set { feature_flag_goolge_cloud_analytics =  value; }
		}

		public bool FacebookRequestInvitableFriends {
			get { return facebook_request_invitable_friends; }
			set { facebook_request_invitable_friends = value; }
		}

		public bool RewardVideoEnabled {
			get { return reward_video_enabled; }
			set { reward_video_enabled = value; }

		}

		public int RewardVideoLowEnergyThreshold {
			get { return reward_video_low_energy_threshold; }
			set { reward_video_low_energy_threshold = value; }
		}

		public float RewardVideoSupersonicRewardTimeout {
			get { return reward_video_supersonic_reward_timeout; }
			set { reward_video_supersonic_reward_timeout = value; }
		}

		public bool UseFacebookOpenGraph {
			get { return use_facebook_open_graph; }
			set { use_facebook_open_graph = value; }
		}

		public string FacebookOpenGraphInviteId {
			get { return facebook_open_graph_invite_id; }
			set { facebook_open_graph_invite_id = value; }
		}
		public string FacebookCommunityLink {
			get { return facebook_community_link; }
			set { facebook_community_link = value;}
		}
		public string InstagramCommunityLink {
			get { return instagram_community_link; }
			set { instagram_community_link = value; }
		}
		public string TwitterCommunityLink {
			get { return twitter_community_link; }
			set { twitter_community_link = value; }
		}
		public bool FacebookLocationPermission {
			get { return use_facebook_location; }
			set { use_facebook_location = value; }
		}

		public string TwitterShareText {
			get { return twitter_share_text; }
			set { twitter_share_text = value; }
		}
		public string TwitterShareURL {
			get { return twitter_share_url; }
			set { twitter_share_url = value; }
		}

		public bool FullWaitTrainTravel {
			get { return full_wait_train_travel; }
			set { full_wait_train_travel = value; }
		}

		/// <summary>
		/// JsonProperty gives Newtonsoft.Json the same snake_case name as the Unity field, so both
		/// serializers use one key.
		/// </summary>
		[JsonProperty("wait_for_initial_buildings")]
		public bool WaitForInitialBuildings {
			get { return wait_for_initial_buildings; }
			set { wait_for_initial_buildings = value; }
		}

		/// <summary>
		/// Same snake_case naming as above, for the same reason.
		/// </summary>
		[JsonProperty("skip_smart_preload")]
		public bool SkipSmartPreload {
			get { return skip_smart_preload; }
			set { skip_smart_preload = value; }
		}

		public bool LoadThemeImmediate {
			get { return load_theme_immediate; }
			set { load_theme_immediate = value; }
		}

		public int InitialLookAhead {
			get { return initial_look_ahead; }
			set { initial_look_ahead = value; }
		}


		/// <summary>
		/// Pulls current values from the configuration manager, feature-flags model and Facebook
		/// service and writes them over whatever was loaded. It sets the FPS threshold, the
		/// asset-bundle and root cache settings, the two analytics flags, invitable friends, the
		/// three video reward values, Facebook Open Graph and location, and five feature flags;
		/// Url, GameId, logging, loading tips, links and share text stay untouched.
		/// </summary>
		public void InitializePreconfiguredValues( 
			IConfigurationManager configurationManager,
			IFeatureFlagsModel featureFlagsModel,
			IBKFacebookService BKFacebookService ) {

			// FPS monitor
			FPSMonitorConfiguration FPSMonitorConfiguration = configurationManager.GetConfiguration<FPSMonitorConfiguration> ();
			LowFPSAlertThreshold = FPSMonitorConfiguration.FPSAlertThreshold;

			// PreLoading
			var PreloadingConfiguration = configurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>();
			// The asset-bundle flag comes from the loader configuration, not from the feature
			// flags read later.
			BuildingAssetBundleFeatureEnabled = PreloadingConfiguration.EnableLoadingFromAssetBundles;

			// RootBuilding Cache
			RootBuildingCacheConfiguration RootBuildingCacheConfiguration
				= configurationManager.GetConfiguration<RootBuildingCacheConfiguration>();
			RootBuildingCacheMaxSize = RootBuildingCacheConfiguration.MaxRootBuildingCacheSize;
			RootBuildingCacheEnabled = RootBuildingCacheConfiguration.RootBuildingCacheEnabled;

			// Analytics
			PreloadingAnalyticsEnabled = featureFlagsModel.PreloadingAnalytics;
			GoogleCloudAnalyticsEnabled = featureFlagsModel.GoogleCloudAnalytics;

			// Facebook
			FacebookRequestInvitableFriends = BKFacebookService.IsRequestInvitableFriendsPermission;

			// Video Reward
			BKVideoRewardConfiguration VideoRewardConfiguration
				= configurationManager.GetConfiguration<BKVideoRewardConfiguration>();

			RewardVideoEnabled = VideoRewardConfiguration.Enabled;
			// The low energy threshold is taken from the configuration's ExtraNudgeRollThreshold.
			RewardVideoLowEnergyThreshold = VideoRewardConfiguration.ExtraNudgeRollThreshold;
			RewardVideoSupersonicRewardTimeout = VideoRewardConfiguration.SupersonicVideoRewardTimeout;

			// Facebook Deep Links
			BKFacebookConfiguration facebookConfig
				= configurationManager.GetConfiguration<BKFacebookConfiguration> ();

			UseFacebookOpenGraph = facebookConfig.IsOpenGraphEnabled;
			// Location permission comes from the Facebook configuration, not from the Facebook
			// service passed in.
			FacebookLocationPermission = facebookConfig.FacebookLocationPermission;

			// Feature flags
			var featureFlagsConfig
				= configurationManager.GetConfiguration<FeatureFlagsConfiguration>();

			// These five values come from the feature-flags configuration, separate from the
			// featureFlagsModel used for the analytics flags above.
			FullWaitTrainTravel = featureFlagsConfig.FullWaitTrainTravel;
			LoadThemeImmediate = featureFlagsConfig.LoadThemeImmediate;

			InitialLookAhead = featureFlagsConfig.InitialLookAhead;
			WaitForInitialBuildings = featureFlagsConfig.WaitForInitialBuildings;
			SkipSmartPreload = featureFlagsConfig.SkipSmartPreload;
		}
	}
}
