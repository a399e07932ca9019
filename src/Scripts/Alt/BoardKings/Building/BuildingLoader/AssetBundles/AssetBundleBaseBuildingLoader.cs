/*
 * Each mapping record is keyed by an identifier built from world, building id and level through
 * the subclass template. One prefab promise is kept per identifier, so loads, preloads and
 * availability checks share a single download. A stored promise is reused unless it was rejected,
 * in which case a new download replaces it. Unknown identifiers are rejected at once and nothing
 * is stored for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.Configuration;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.Interfaces;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    // Loads building models from the asset bundles listed in the mapping records, downloading each bundle once.
    public abstract class AssetBundleBaseBuildingLoader : IBuildingLoader
    {
        private readonly IDlcManager _dlcManager;
        private readonly string _bundlesUrl;
        private readonly Dictionary<string, BaseBuildingAssetBundleMappingRecord> _recordsByIdentifier;
        private readonly MideRel.Logs.IJellyLogger _logger;
        private readonly float _downloadTimeout;
        /// <summary>
        /// Promises stay here while pending and after resolving, so concurrent requests for one
        /// building wait on the same download.
        /// </summary>
        private readonly Dictionary<string, Promise<GameObject>> _prefabsByIdentifier = new Dictionary<string, Promise<GameObject>>();

        protected AssetBundleBaseBuildingLoader(IDlcManager dlcManager, string baseUrl, string assetBundleFolderName, List<BaseBuildingAssetBundleMappingRecord> availableBundleRecords, MideRel.Logs.IJellyLogger logger, float downloadTimeout = 30)
        {
            _dlcManager = dlcManager;
            // For example, base URL "cdn" and folder "buildings" give "cdn/buildings".
            _bundlesUrl = string.Format("{0}/{1}", baseUrl, assetBundleFolderName);
            _logger = logger;
            _downloadTimeout = downloadTimeout;
            _recordsByIdentifier = new Dictionary<string, BaseBuildingAssetBundleMappingRecord>();
            foreach (BaseBuildingAssetBundleMappingRecord record in availableBundleRecords)
            {
                // Records that share world, building id and level collide, and the later record
                // wins.
                _recordsByIdentifier[GetIdentifier(record.WorldId, record.BuildingId, record.Level)] = record;
            }
        }

        // the identifier of a building's model from its world, one-based building id and level
        protected abstract string BuildingAssetIdentifierTemplate { get; }

        public void PreloadAll()
        {
            // Starts a download for every record without waiting. A failure only rejects that
            // record's stored promise.
            foreach (string identifier in _recordsByIdentifier.Keys.ToList())
            {
                LoadPrefab(identifier);
            }
        }

        public virtual BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            string identifier = GetIdentifier(worldId, buildingData);
            if (!_recordsByIdentifier.ContainsKey(identifier))
            {
                // No record means no bundle will ever hold this building.
                return BuildingAvailabilityType.Never;
            }

            Promise<GameObject> prefab;
            // A pending promise does not count as loaded. In that case the DLC manager's cache
            // decides between Immediately and Later.
            bool isLoaded = _prefabsByIdentifier.TryGetValue(identifier, out prefab) && prefab.CurState == PromiseState.Resolved;
            return isLoaded || _dlcManager.IsBundleCached(GetDownloadParams(_recordsByIdentifier[identifier])) ? BuildingAvailabilityType.Immediately : BuildingAvailabilityType.Later;
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            // Drops the prefab, so callers learn only about completion or failure.
            return LoadPrefab(GetIdentifier(worldId, buildingData)).Then(prefab => Promise.Resolved());
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            // Every call instantiates a fresh copy of the shared prefab.
            return LoadPrefab(GetIdentifier(worldId, buildingData))
                .Then(prefab => (ILoadedBuilding)new OffsetGeneratingLoadedBuilding(Object.Instantiate(prefab)));
        }

        private IPromise<GameObject> LoadPrefab(string identifier)
        {
            Promise<GameObject> prefabPromise;
            // A rejected promise is passed over, so a failed download is retried on the next
            // request.
            if (_prefabsByIdentifier.TryGetValue(identifier, out prefabPromise) && prefabPromise.CurState != PromiseState.Rejected)
            {
                return prefabPromise;
            }

            BaseBuildingAssetBundleMappingRecord record;
            if (!_recordsByIdentifier.TryGetValue(identifier, out record))
            {
                return Promise<GameObject>.Rejected(new KeyNotFoundException("No asset bundle holds the building " + identifier));
            }

            var promise = new Promise<GameObject>();
            // Stored before the download starts, so requests arriving during the download reuse
            // this promise.
            _prefabsByIdentifier[identifier] = promise;
            _dlcManager.GetBundlePackage<BKBuildingAssetBundle>(GetDownloadParams(record), package =>
            {
                // A null package, an error text or a missing building object all count as failure.
                // The error is logged and the promise is rejected.
                if (package == null || !string.IsNullOrEmpty(package.Error) || package.BuildingGameObject == null)
                {
                    string error = package == null ? "no package" : package.Error;
                    _logger.Log(string.Format("Failed to load the building bundle {0}: {1}", record.GetAssetBundleName(), error), MideRel.Logs.LogLevelType.Error);
                    promise.Reject(new Exception("Failed to load the building bundle " + record.GetAssetBundleName()));
                    return;
                }

                promise.Resolve(package.BuildingGameObject);
            });
            return promise;
        }

        private BundleDownloadParams GetDownloadParams(BaseBuildingAssetBundleMappingRecord record)
        {
            return new BundleDownloadParams(_bundlesUrl, record.GetAssetBundleName(), record.AssetBundleVersion, _downloadTimeout, (uint)record.AssetBundleCRC);
        }

        private string GetIdentifier(int worldId, BuildingData buildingData)
        {
            // The one-based building id comes from the building type and skin variation and is
            // matched against each record's BuildingId.
            return GetIdentifier(worldId, BoardKingsConfiguration.GetOneBasedBuildingId(buildingData.Type, buildingData.SkinVariation), buildingData.Level);
        }

        private string GetIdentifier(int worldId, int buildingId, int level)
        {
            // The template receives the world as {0}, the building id as {1} and the level as {2}.
            // For example, "{0}_{1}_{2}" gives "2_5_3" for world 2, building 5, level 3.
            return string.Format(BuildingAssetIdentifierTemplate, worldId, buildingId, level);
        }
    }
}
