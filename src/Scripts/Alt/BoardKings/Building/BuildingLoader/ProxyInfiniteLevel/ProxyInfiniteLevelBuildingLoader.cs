/*
 * Stands in front of another loader so that a building above its highest modelled level still gets
 * a model. Every call first swaps the building for a copy at the highest level, at or below its
 * own, that the inner loader does not report as Never. It then forwards to the inner loader.
 */
using MideRel.Logs;
using RSG;

namespace BoardKings.Building.BuildingLoader.ProxyInfiniteLevel
{
    // Buildings can grow past the last level that has a model: those show the highest level that has one.
    public class ProxyInfiniteLevelBuildingLoader : IBuildingLoader
    {
        private readonly IBuildingLoader _internalBuildingLoader;
        private readonly IJellyLogger _logger;

        public ProxyInfiniteLevelBuildingLoader(IBuildingLoader internalBuildingLoader, IJellyLogger logger)
        {
            _internalBuildingLoader = internalBuildingLoader;
            _logger = logger;
        }

        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            return _internalBuildingLoader.GetBuildingAvailability(worldId, GetModelledLevel(worldId, buildingData));
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            return _internalBuildingLoader.PreloadBuilding(worldId, GetModelledLevel(worldId, buildingData));
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            return _internalBuildingLoader.LoadBuilding(worldId, GetModelledLevel(worldId, buildingData));
        }

        private BuildingData GetModelledLevel(int worldId, BuildingData buildingData)
        {
            BuildingData modelled = buildingData;
            // Walks down one level at a time on a clone, so the caller's data is never changed.
            // For example, level 7 with models up to 5 asks about 7 and 6, gets Never for both,
            // and stops at 5.
            while (modelled.Level > 1 && _internalBuildingLoader.GetBuildingAvailability(worldId, modelled) == BuildingAvailabilityType.Never)
            {
                modelled = modelled.Clone();
                modelled.Level--;
            }

            // A trace line is written only when a lower level was substituted.
            if (modelled != buildingData && modelled.Level != buildingData.Level)
            {
                _logger.Log(string.Format("Building {0} shows the model of level {1}", buildingData.GetDataString(), modelled.Level), LogLevelType.Trace);
            }

            // When even level 1 has no model, the original data goes through, so the inner loader
            // reports or rejects the real level. A starting level of 0 skips the loop and also
            // passes through unchanged.
            return modelled.Level > 1 || _internalBuildingLoader.GetBuildingAvailability(worldId, modelled) != BuildingAvailabilityType.Never ? modelled : buildingData;
        }
    }
}
