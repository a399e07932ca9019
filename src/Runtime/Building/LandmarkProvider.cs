/*
 * Loads landmark buildings from asset bundles listed in the remote manifest and hands out inactive
 * copies of them. GetAsset first checks a cache of loaded prefabs keyed by landmark id, then a
 * table of in-flight downloads, and starts a new loader download only when neither holds the id.
 * Concurrent requests for one id therefore share a single download, while each caller still gets
 * its own instantiated copy through GetLoadedLandmark. Initialize must run before GetAsset or
 * LandmarkAvailable, since both read the asset bundle service it stores.
 */
using System.Linq;
using System.Collections.Generic;
using RSG;
using UnityEngine;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using BoardKings.AssetBundles;
using BoardKings.AssetBundles.Loaders;
using BoardKings.Building.BuildingLoader;
using BoardKings.Board;

namespace BoardKings.Building {
    public class LandmarkProvider : ILandmarkProvider, IAssetGetter<ILoadedBuilding, int> {
        private const string LOGGER_PREFIX = "Landmarks";

        private IAssetBundleService _assetBundleService;
        private AssetBundleConfiguration _configuration;
        private IJellyLogger _logger;
        /// <summary>
        /// Created once per provider. Initialize configures it through its concrete type, and Reset
        /// forwards to it.
        /// </summary>
        private readonly IAssetBundleLoader<GameObject, Landmarks.Data.LandmarkBundleData> _loader = new LandmarkLoader();

        private Dictionary<int, GameObject> landmarkDic = new Dictionary<int, GameObject>();
        /// <summary>
        /// Holds the loader promise while a landmark downloads. On success the entry moves to
        /// landmarkDic, and on failure it is dropped so that a later call starts a new download.
        /// </summary>
        private Dictionary<int, IPromise<GameObject>> pendingLandmarkDic = new Dictionary<int, IPromise<GameObject>>();

        public void Initialize(IConfigurationManager configurationManager,
            Logs.IBKLoggingService BKLoggingService,
            LoginSettings.LandmarkSettings settings,
            IAssetBundleService assetBundleService
            ) {

            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);

            _configuration = configurationManager.GetConfiguration<AssetBundleConfiguration>();
            _assetBundleService = assetBundleService;

            var staticFilesServerConfiguration = configurationManager.GetConfiguration<Game.Configuration.StaticFilesServerConfiguration>();
            var assetBundleBaseUrl = staticFilesServerConfiguration.AssetBundleBaseUrl;
            (_loader as LandmarkLoader).Initialize(assetBundleBaseUrl, _assetBundleService.RemoteManifest.LandmarkCommonVersion);
        }

        public void Reset() {
            _loader.Reset();
        }

        /// <summary>
        /// Will return true/false after checking the remote manifest.
        /// </summary>
        public bool LandmarkAvailable(int landmarkId) {
            return LandmarkAvailableInternal(landmarkId);
        }

        #region IAssetGetter

        /// <summary>
        /// Will return a promise with an inactive instance of the requested landmark
        /// </summary>
        /// <param name="landmarkId"></param>
        public IPromise<ILoadedBuilding> GetAsset(int landmarkId) {

            if (landmarkDic.ContainsKey(landmarkId)) {
                // Even for a cached prefab a fresh instance is created, so each caller owns the
                // object it receives.
                return Promise<ILoadedBuilding>.Resolved(GetLoadedLandmark(landmarkDic[landmarkId]));
            }

            var landmarkPromise = new Promise<ILoadedBuilding>();

            if (pendingLandmarkDic.ContainsKey(landmarkId)) {

                // A request that joins a pending download only relays the result. Updating the
                // cache and the pending table stays with the handlers of the request that started
                // the download.
                pendingLandmarkDic[landmarkId].Then(landmarkResource => {
                    landmarkPromise.Resolve(GetLoadedLandmark(landmarkResource));
                }).Catch(ex => landmarkPromise.Reject(ex));
            } else {

                var bundleData = GetLandmarkBundleData(landmarkId);
                var promise = _loader.GetAssetBundlePromise(bundleData);
                // The entry is added before the Then handlers are attached, so a request arriving
                // during the download finds it pending, and the Remove calls in those handlers
                // have an entry to remove.
                pendingLandmarkDic.Add(landmarkId, promise);

                promise.Then(landmarkResource => {
                    landmarkDic.Add(landmarkId, landmarkResource);
                    pendingLandmarkDic.Remove(landmarkId);
                    landmarkPromise.Resolve(GetLoadedLandmark(landmarkResource));
                }).Catch(ex => {
                    pendingLandmarkDic.Remove(landmarkId);
                    landmarkPromise.Reject(ex);
                });
            }
            return landmarkPromise;
        }

        private ILoadedBuilding GetLoadedLandmark(GameObject landmarkResource) {
            var loadedLandmark = GameObject.Instantiate(landmarkResource);
            // The offset is computed on the fresh instance before it is deactivated, and then both
            // are wrapped for the caller.
            var buildingOffset = OffsetGeneratingLoadedBuilding.GenerateBuildingOffset(loadedLandmark);
            loadedLandmark.SetActive(false);
            return (ILoadedBuilding)new SimpleLoadedBuilding(loadedLandmark, buildingOffset);
        }

        private Landmarks.Data.LandmarkBundleData GetLandmarkBundleData(int landmarkId) {
            return _assetBundleService.RemoteManifest.LandmarkBundles.FirstOrDefault(bundle => bundle.Id == landmarkId);
        }

        private bool LandmarkAvailableInternal(int landmarkId) {
            // Returns true when the manifest lists a bundle with this id; it does not check
            // whether that bundle has been downloaded.
            return _assetBundleService.RemoteManifest.LandmarkBundles.FirstOrDefault(bundle => bundle.Id == landmarkId) != null;
        }
        #endregion IAssetGetter
    }
}
