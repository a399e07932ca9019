/*
 * Records are indexed by a fixed world-building-level key. Each model is loaded synchronously with
 * Resources.Load, using the record's asset bundle name as the resource path, on every call and
 * without caching. Availability is only Immediately or Never. The returned promises are already
 * settled, and they are rejected with KeyNotFoundException when no record or resource matches.
 */
using System.Collections.Generic;
using BoardKings.Game.Configuration;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    // Stands in for the asset bundle loaders in the editor: the models the mapping records name are loaded
    // from the game's own resources instead of being downloaded.
    public abstract class EditorAssetBundleBaseBuildingLoader : IBuildingLoader
    {
        private readonly Dictionary<string, BaseBuildingAssetBundleMappingRecord> _recordsByIdentifier = new Dictionary<string, BaseBuildingAssetBundleMappingRecord>();

        protected EditorAssetBundleBaseBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings)
        {
            foreach (BaseBuildingAssetBundleMappingRecord record in assetBundleMappings)
            {
                // Later records with the same world, building id and level replace earlier ones.
                _recordsByIdentifier[GetIdentifier(record.WorldId, record.BuildingId, record.Level)] = record;
            }
        }

        /// <summary>
        /// Nothing to do, since models are loaded on demand.
        /// </summary>
        public void PreloadAll()
        {
        }

        public virtual BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            // Loads the resource just to test whether it exists.
            return LoadPrefab(worldId, buildingData) != null ? BuildingAvailabilityType.Immediately : BuildingAvailabilityType.Never;
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            return LoadPrefab(worldId, buildingData) != null ? Promise.Resolved() : Promise.Rejected(new KeyNotFoundException("No model for building " + buildingData.GetDataString()));
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            GameObject prefab = LoadPrefab(worldId, buildingData);
            if (prefab == null)
            {
                return Promise<ILoadedBuilding>.Rejected(new KeyNotFoundException("No model for building " + buildingData.GetDataString()));
            }

            // Each call instantiates a new copy of the loaded prefab.
            return Promise<ILoadedBuilding>.Resolved(new OffsetGeneratingLoadedBuilding(Object.Instantiate(prefab)));
        }

        private GameObject LoadPrefab(int worldId, BuildingData buildingData)
        {
            BaseBuildingAssetBundleMappingRecord record;
            string identifier = GetIdentifier(worldId, BoardKingsConfiguration.GetOneBasedBuildingId(buildingData.Type, buildingData.SkinVariation), buildingData.Level);
            return _recordsByIdentifier.TryGetValue(identifier, out record) ? Resources.Load<GameObject>(record.GetAssetBundleName()) : null;
        }

        private static string GetIdentifier(int worldId, int buildingId, int level)
        {
            // For example, world 2, building 5, level 3 gives "2-5-3".
            return string.Format("{0}-{1}-{2}", worldId, buildingId, level);
        }
    }
}
