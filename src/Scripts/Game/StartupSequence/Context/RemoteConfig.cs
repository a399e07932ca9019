/*
 * Serializable, flat set of remote settings grouped by area: infra logging, analytics error
 * reporting, FPS alerts, dev environment URLs, sticker book, asset bundles, reward video, Twitter,
 * Facebook and some loose values. The Header attributes only group the fields in the Unity
 * Inspector and change nothing at runtime. With no initializers, fields start as zero, false or
 * null unless a loader fills them.
 */
using System;

using UnityEngine;
using BoardKings.Game.FeatureFlags;
using MideRel.InfraClient.Logging;

namespace BoardKings.Game.StartupSequence.Context
{
    [Serializable]
    public class RemoteConfig
    {
        [Header("InfraLoggingConfiguration")]
        public string InfraLoggingGameId;

        public string InfraLoggingUrl;

        public int InfraLoggingMaxLogMessageLength;

        public LoggingLevelType InfraLoggingMinLoggingLevel;

        public string[] InfraLoggingIgnoredPhrases;

        [Header("BKAnalyticsConfiguration")]
        public bool AnalyticsDisableErrorReports;

        public int[] AnalyticsExcludedErrorCodes;

        [Header("FPSMonitorConfiguration")]
        public bool FPSMonitorDisableAlerts;

        public int FPSMonitorLowValueThreshold;

        [Header("DEV ENVS URLS")]
        public bool DevEnvModeEnabled;
        /// <summary>
        /// The only field with an initializer, so it starts as an empty array while the other
        /// arrays start as null.
        /// </summary>
        public string[] DevEnvUrls = new string[] { };

        [Header("STICKER BOOK")]
        public bool DisableStickerBook;

        [Header("ASSET BUNDLES")]
        public string AssetBundlesBaseUrl;

        public string DependencyBuildingsAssetBundleFolder;
        public string RegularBuildingsAssetBundleFolder;
        public bool RootBuildingCacheEnabled;
        public int RootBuildingCacheMaxSize;

        [Header("REWARD VIDEO")]
        public bool RewardVideoEnabled;

        public int RewardVideoLowEnergyThreshold;
        public float RewardVideoTimeout;

        [Header("TWITTER")]
        public string TwitterCommunityLink;

        [Header("FACEBOOK")]
        public FacebookUserFriendsPermissionState FacebookUserFriendsPermission;

        public bool FacebookDisablePictures;
        public string FacebookCommunityLink;
        public string FacebookOpenGraphInviteId;
        public int FacebookRetriesBeforeUsingCachedData;
        public bool FacebookUseLocation;
        public bool FacebookOpenGraph;

        public bool FeatureFlagPreloadingAnalytics;

        [Header("TRASH. PAY ATTENTION")]
        public int InitialLookAhead;

        public string InstagramCommunityLink;
        public string[] LoadingTips;
        public int RequestMaxRetries;
        public int RequestTimeoutSecs;
        public bool SendPurchaseDataLog;

        public bool StickySpecialOffer;
    }
}
