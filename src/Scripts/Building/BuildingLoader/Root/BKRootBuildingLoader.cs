/*
 * Builds the game's chain of building loaders from configuration and forwards every call to the
 * outermost link. The asset bundle loaders for regular and dependency buildings, a card loader and
 * a local loader are gathered into a multiple-source proxy. That proxy is optionally wrapped in a
 * size-limited cache, and the result is always wrapped in an infinite-level proxy. The chain is
 * fixed in the constructor, so configuration must be available when this object is created, and
 * later configuration changes do not rebuild it.
 */
using MideRel.Configuration.Interfaces;
using MideRel.DownloadableContent;
using MideRel.Logs;
using BoardKings.Building.BuildingLoader.AssetBundles;
using BoardKings.Building.BuildingLoader.Card;
using BoardKings.Building.BuildingLoader.Local;
using BoardKings.Building.BuildingLoader.ProxyCached;
using BoardKings.Building.BuildingLoader.ProxyDelayed;
using BoardKings.Building.BuildingLoader.ProxyInfiniteLevel;
using BoardKings.Building.BuildingLoader.ProxyMultiple;
using BoardKings.Game.Configuration;
using BoardKings.Logs;
using System.Collections.Generic;
using System.Linq;
using RSG;

namespace BoardKings.Building.BuildingLoader.Root
{
    public class BKRootBuildingLoader : IBuildingLoader
    {
        private readonly IConfigurationManager _configurationManager;
        private readonly IBKLoggingService _loggingService;
        /// <summary>
        /// Outermost link of the chain built in the constructor; every public method delegates to
        /// it.
        /// </summary>
        private readonly IBuildingLoader _internalBuildingLoader;

        public BKRootBuildingLoader(IConfigurationManager configurationManager, IBKLoggingService loggingService)
        {
            _configurationManager = configurationManager;
            _loggingService = loggingService;

            IBuildingLoader buildingLoader;
            // Each call returns null when asset bundle loading is disabled in configuration, and
            // that loader is then left out; the card and local loaders are added regardless.
            var regularAssetBundleLoader = GetAssetBundleLoader(AssetBundleType.RegularBuildings);
            var dependencyAssetBundleLoader = GetAssetBundleLoader(AssetBundleType.DependencyBuildings);
            var localBuildingLoader = GetLocalBuildingLoader();

            var cardBuildingLoader = new CardBuildingLoader();

            var buildingLoadersList = new List<IBuildingLoader>();
            if (regularAssetBundleLoader != null) { buildingLoadersList.Add(regularAssetBundleLoader); }
            if (dependencyAssetBundleLoader != null) { buildingLoadersList.Add(dependencyAssetBundleLoader); }
            buildingLoadersList.Add(cardBuildingLoader);
            buildingLoadersList.Add(localBuildingLoader);

            // The loaders are handed over in the order listed: regular bundles, dependency
            // bundles, card, then local.
            var proxyMultipleBuildingLoader = new ProxyMultipleBuildingLoader(buildingLoadersList.ToArray(), loggingService.GetLogger("MultiBuildingLoader"));
            buildingLoader = proxyMultipleBuildingLoader;

            var rootBuildingCacheConfiguration = _configurationManager.GetConfiguration<RootBuildingCacheConfiguration>();
            // The cache is added only when it is enabled and has a positive size; enabled with a
            // size of 0 leaves the multiple proxy unwrapped.
            if (rootBuildingCacheConfiguration.RootBuildingCacheEnabled && rootBuildingCacheConfiguration.MaxRootBuildingCacheSize > 0)
            {
                buildingLoader = new ProxyCachedBuildingLoader(buildingLoader, rootBuildingCacheConfiguration.MaxRootBuildingCacheSize);
            }

            // The infinite-level proxy wraps whatever the previous step produced, cached or not,
            // and becomes the entry point for all calls.
            var infiniteLevelBuildingLoader = new ProxyInfiniteLevelBuildingLoader(buildingLoader, loggingService.GetLogger("InfiniteLevelBuildingLoader"));
            _internalBuildingLoader = infiniteLevelBuildingLoader;
        }

        /// <summary>
        /// Preloading of all buildings is forwarded down the chain, starting at the infinite-level
        /// proxy.
        /// </summary>
        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            return _internalBuildingLoader.GetBuildingAvailability(worldId, buildingData);
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            return _internalBuildingLoader.PreloadBuilding(worldId, buildingData);
        }

        /// <summary>
        /// Returns the outer proxy's promise without adding any handlers of its own.
        /// </summary>
        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            IPromise<ILoadedBuilding> promise = _internalBuildingLoader.LoadBuilding(worldId, buildingData);
            return promise;
        }

        private IBuildingLoader GetLocalBuildingLoader()
        {
            // Local loading takes the main game configuration and its own named logger.
            var buildingConfiguration = _configurationManager.GetConfiguration<BoardKingsConfiguration>();
            var localBuildingLoadLogger = _loggingService.GetLogger("LocalBuildingLoader");

            return new LocalBuildingLoader(buildingConfiguration, localBuildingLoadLogger);
        }

        private IBuildingLoader GetAssetBundleLoader(AssetBundleType bundleType)
        {
            // The configuration is read again for each bundle type, and each call creates its own
            // DlcManager, so the regular and dependency loaders do not share one.
            var configuration = _configurationManager.GetConfiguration<BuildingLoaderAssetBundleConfiguration>();
            if (!configuration.EnableLoadingFromAssetBundles) { return null; }

            IBuildingLoader loaderToUse;
            var availableBundleRecords = GetAssetBundleMappingRecord(configuration, bundleType);
            var dlcManager = new DlcManager(new BKDlcUrlBuilder());
            var assetBundleBuildingLoaderLogger = _loggingService.GetLogger("AssetBundleBuildingLoader");

            var useMockBundlesLoader = false;
            loaderToUse = GetAssetBundleBuildingLoader(useMockBundlesLoader, configuration, bundleType, availableBundleRecords, dlcManager, assetBundleBuildingLoaderLogger);

            return loaderToUse;
        }

        private List<BaseBuildingAssetBundleMappingRecord> GetAssetBundleMappingRecord(BuildingLoaderAssetBundleConfiguration configuration, AssetBundleType bundleType)
        {
            // Any bundle type other than DependencyBuildings falls through to the regular
            // mappings; either array is cast to the base record type and copied into a new list,
            // so the loader receives a list that is separate from the configuration's collection.
            return bundleType == AssetBundleType.DependencyBuildings
                ? new List<BaseBuildingAssetBundleMappingRecord>(configuration.DependencyBuildingAssetBundleMappings.Cast<BaseBuildingAssetBundleMappingRecord>())
                : new List<BaseBuildingAssetBundleMappingRecord>(configuration.RegularBuildingAssetBundleMappings.Cast<BaseBuildingAssetBundleMappingRecord>());
        }

        private IBuildingLoader GetAssetBundleBuildingLoader(bool useMockAssetBundleLoader, BuildingLoaderAssetBundleConfiguration configuration,
                                                             AssetBundleType bundleType, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, DlcManager dlcManager, IJellyLogger assetBundleBuildingLoaderLogger)
        {
            IBuildingLoader loaderToUse;
            if (useMockAssetBundleLoader)
            {
                if (bundleType == AssetBundleType.DependencyBuildings)
                {
                    loaderToUse = new EditorAssetBundleDependencyBuildingLoader(availableBundleRecords.ToArray());
                }
                else
                {
                    loaderToUse = new EditorAssetBundleRegularBuildingLoader(availableBundleRecords.ToArray());
                }

                if (configuration.MaxMockDelaySeconds > 0)
                {
                    loaderToUse = new ProxyDelayBuildingLoader(loaderToUse, configuration.MinMockDelaySeconds, configuration.MaxMockDelaySeconds);
                }
            }
            else
            {
                // Both bundle loaders get the same DlcManager, base address, logger and download
                // limit; they differ only in concrete class, folder name and record list, all
                // chosen by bundle type.
                AssetBundleBaseBuildingLoader toolkitAssetBundleLoader;
                var maxDownloadSecs = 30f;
                if (bundleType == AssetBundleType.DependencyBuildings)
                {
                    toolkitAssetBundleLoader = new AssetBundleDependencyBuildingLoader(dlcManager, configuration.AssetBundleBaseUrl, configuration.DependencyBuildingsFolderName, availableBundleRecords, assetBundleBuildingLoaderLogger, maxDownloadSecs);
                }
                else
                {
                    toolkitAssetBundleLoader = new AssetBundleRegularBuildingLoader(dlcManager, configuration.AssetBundleBaseUrl, configuration.RegularBuildingsFolderName, availableBundleRecords, assetBundleBuildingLoaderLogger, maxDownloadSecs);
                }
                loaderToUse = toolkitAssetBundleLoader;
            }

            return loaderToUse;
        }
    }
}
