/*
 * Finds building models among the game's Resources. Each query works out a prefab name from the
 * world, the building's type and level, and the configured grid cell count of that world's
 * buildings. It then loads the prefab again on every call. Availability, preloading and loading
 * all go through the same LoadPrefab lookup, so a building counts as available exactly when its
 * prefab loads. Failures are logged as warnings and handed back as rejected promises.
 */
using System.Collections.Generic;
using BoardKings.Building.NamingFormat;
using BoardKings.Game.Configuration;
using MideRel.Logs;
using RSG;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.Local
{
    // Loads the building models that ship with the game (Resources), named W{world}_{B|D|S}{id}_T{cells}_LV{level}.
    public class LocalBuildingLoader : IBuildingLoader
    {
        private readonly BoardKingsConfiguration _configuration;
        private readonly IJellyLogger _logger;

        public LocalBuildingLoader(BoardKingsConfiguration configuration, IJellyLogger logger)
        {
            _configuration = configuration;
            _logger = logger;
        }

        public void PreloadAll()
        {
        }

        /// <summary>
        /// Only two answers are possible here: Immediately when the prefab loads, otherwise Never.
        /// </summary>
        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            return LoadPrefab(worldId, buildingData) != null ? BuildingAvailabilityType.Immediately : BuildingAvailabilityType.Never;
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            return LoadPrefab(worldId, buildingData) != null ? Promise.Resolved() : Promise.Rejected(MissingBuilding(worldId, buildingData));
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            GameObject prefab = LoadPrefab(worldId, buildingData);
            if (prefab == null)
            {
                return Promise<ILoadedBuilding>.Rejected(MissingBuilding(worldId, buildingData));
            }

            // Each load hands out a new instance of the prefab, so callers can change or destroy
            // it without touching the prefab.
            return Promise<ILoadedBuilding>.Resolved(new OffsetGeneratingLoadedBuilding(Object.Instantiate(prefab)));
        }

        /// <summary>
        /// Logs the warning and returns the exception, which the caller puts into a rejected
        /// promise rather than throwing it.
        /// </summary>
        private KeyNotFoundException MissingBuilding(int worldId, BuildingData buildingData)
        {
            string message = string.Format("No local model for building {0} of world {1}", buildingData.GetDataString(), worldId);
            _logger.Log(message, LogLevelType.Warn);
            return new KeyNotFoundException(message);
        }

        private GameObject LoadPrefab(int worldId, BuildingData buildingData)
        {
            string name = GetPrefabName(worldId, buildingData);
            // A null name means the world or building has no configuration entry, so Resources is
            // not asked at all.
            return name == null ? null : Resources.Load<GameObject>(name);
        }

        private string GetPrefabName(int worldId, BuildingData buildingData)
        {
            BuildingType type = buildingData.Type;
            // Houses use the building configuration and dependencies the dependency configuration;
            // every other type falls through to the special configuration.
            Dictionary<int, List<BuildingConfigurationData>> configurations = type.IsHouse() ? _configuration.BuildingConfiguration
                : type.IsDependency() ? _configuration.DependencyConfiguration : _configuration.SpecialConfiguration;
            List<BuildingConfigurationData> worldConfiguration;
            int buildingId = BoardKingsConfiguration.GetOneBasedBuildingId(type, buildingData.SkinVariation);
            // World ids are one-based but the dictionary is keyed from zero, and building ids are
            // one-based list positions. For example, world 2 with building id 3 reads key 1 and
            // list index 2, and an id above the list's count gives no name.
            if (configurations == null || !configurations.TryGetValue(worldId - 1, out worldConfiguration) || buildingId > worldConfiguration.Count)
            {
                return null;
            }

            var prefabData = new BuildingPrefabData
            {
                WorldId = worldId,
                BuildingId = buildingId,
                TileCount = worldConfiguration[buildingId - 1].GridCellCount,
                Level = buildingData.Level
            };

            if (type.IsHouse())
            {
                return RegularBuildingNameFormatter.Instance.GetName(prefabData);
            }

            // Dependencies go through their own formatter, while special buildings format the name
            // directly from the special resource pattern.
            return type.IsDependency() ? DependencyBuildingNameFormatter.Instance.GetName(prefabData)
                : string.Format(BuildingConsts.SPECIAL_RESOURCE_FORMAT, prefabData.WorldId, prefabData.BuildingId, prefabData.TileCount, prefabData.Level);
        }
    }
}
