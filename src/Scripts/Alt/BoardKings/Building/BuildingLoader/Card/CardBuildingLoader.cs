/*
 * Loader for card buildings, which need no asset. Availability is Immediately for
 * BuildingType.Card and Never for every other type. Preload and load both return promises that are
 * already resolved, and the load resolves with the shared EmptyLoadedBuilding.Default.
 */
using System;
using RSG;

namespace BoardKings.Building.BuildingLoader.Card
{
    public class CardBuildingLoader : IBuildingLoader
    {
        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            Promise promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            if (buildingData.Type != BuildingType.Card)
            {
                return BuildingAvailabilityType.Never;
            }
            return BuildingAvailabilityType.Immediately;
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            Promise<ILoadedBuilding> promise = new Promise<ILoadedBuilding>();
            // Callers receive a null GameObject from this result, so nothing is instantiated for a
            // card.
            promise.Resolve(EmptyLoadedBuilding.Default);
            return promise;
        }

        public void PreloadAll()
        {
        }
    }
}
