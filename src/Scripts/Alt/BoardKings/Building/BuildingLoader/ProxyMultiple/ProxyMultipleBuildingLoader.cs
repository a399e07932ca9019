/*
 * Puts several loaders behind one. Every call asks each loader how available the building is,
 * drops those answering Never, and forwards the request to the loader with the smallest
 * availability value. When no loader can supply the building, availability is Never, and both
 * preload and load return a rejected promise after an error is logged.
 */
using System;
using System.Linq;
using MideRel.Logs;
using RSG;

namespace BoardKings.Building.BuildingLoader.ProxyMultiple
{
    // Asks several loaders in turn: a building comes from the loader that has it soonest.
    public class ProxyMultipleBuildingLoader : IBuildingLoader
    {
        private readonly IBuildingLoader[] _buildingLoaders;
        private readonly IJellyLogger _logger;

        public ProxyMultipleBuildingLoader(IBuildingLoader[] buildingLoaders, IJellyLogger logger)
        {
            _buildingLoaders = buildingLoaders;
            _logger = logger;
        }

        public void PreloadAll()
        {
            foreach (IBuildingLoader buildingLoader in _buildingLoaders)
            {
                buildingLoader.PreloadAll();
            }
        }

        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            IBuildingLoader buildingLoader = GetBestLoader(worldId, buildingData);
            // With a chosen loader, its availability is asked a second time, so each loader's
            // answer should be stable between the two calls.
            return buildingLoader == null ? BuildingAvailabilityType.Never : buildingLoader.GetBuildingAvailability(worldId, buildingData);
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            IBuildingLoader buildingLoader = GetBestLoader(worldId, buildingData);
            return buildingLoader == null ? Promise.Rejected(NoLoader(buildingData)) : buildingLoader.PreloadBuilding(worldId, buildingData);
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            IBuildingLoader buildingLoader = GetBestLoader(worldId, buildingData);
            return buildingLoader == null ? Promise<ILoadedBuilding>.Rejected(NoLoader(buildingData)) : buildingLoader.LoadBuilding(worldId, buildingData);
        }

        /// <summary>
        /// Every loader is queried on each call, with no caching. OrderBy is stable, so when two
        /// loaders give the same value, the one earlier in the array wins. An empty array or
        /// all-Never answers give null.
        /// </summary>
        private IBuildingLoader GetBestLoader(int worldId, BuildingData buildingData)
        {
            return _buildingLoaders
                .Select(buildingLoader => new { Loader = buildingLoader, Availability = buildingLoader.GetBuildingAvailability(worldId, buildingData) })
                .Where(candidate => candidate.Availability != BuildingAvailabilityType.Never)
                .OrderBy(candidate => candidate.Availability)
                .Select(candidate => candidate.Loader)
                .FirstOrDefault();
        }

        private Exception NoLoader(BuildingData buildingData)
        {
            // Logged as an error, unlike the single local loader's warning, because no source at
            // all has the building.
            string message = "No loader has the building " + buildingData.GetDataString();
            _logger.Log(message, LogLevelType.Error);
            return new InvalidOperationException(message);
        }
    }
}
