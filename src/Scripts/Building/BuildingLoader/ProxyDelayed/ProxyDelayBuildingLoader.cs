/*
 * Wraps another building loader and holds back every load by a random delay, while forwarding
 * whole-set preloading and reporting anything available now as available later.
 */
using RSG;
using System;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.RSGPromiseExtensions;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.ProxyDelayed
{
    public class ProxyDelayBuildingLoader : IBuildingLoader
    {
        private readonly IBuildingLoader _internalBuildingLoader;
        private readonly IDelayedDispatcher _delayedDispatcher;
        private readonly float _minDelay;
        private readonly float _maxDelay;

        public ProxyDelayBuildingLoader(IBuildingLoader internalBuildingLoader, float minDelay, float maxDelay)
        {
            _internalBuildingLoader = internalBuildingLoader;
            _delayedDispatcher = new DelayedDispatcher();
            _minDelay = minDelay;
            _maxDelay = maxDelay;
        }

        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        /// <summary>
        /// Single-building preloading is refused outright: the returned promise is rejected with a
        /// message, since a delayed load cannot promise that a building is ready.
        /// </summary>
        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            var result = new Promise();
            result.RejectWithGenericException("Delayed building loader can never assure building availability");
            return result;
        }

        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            var result = _internalBuildingLoader.GetBuildingAvailability(worldId, buildingData);
            // Only Now is changed, to Later, because loads here are always deferred; other
            // availability values pass through unchanged.
            return result == BuildingAvailabilityType.Now ? BuildingAvailabilityType.Later : result;
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {

            var delayedPromise = new Promise<ILoadedBuilding>();
            // The float overload of Range picks a delay between the two bounds; for example,
            // bounds of 0.5 and 2 could give 1.3 seconds.
            var randomDelayTime = UnityEngine.Random.Range(_minDelay, _maxDelay);

            // The inner load only starts once the delay has elapsed; its resolution or rejection
            // is then forwarded to the promise that was already handed back.
            _delayedDispatcher.Dispatch(() =>
            {
                var promise = _internalBuildingLoader.LoadBuilding(worldId, buildingData);
                promise.Then((loadedBuilding) =>
                {
                    delayedPromise.Resolve(loadedBuilding);
                });
                promise.Catch((e) =>
                {
                    delayedPromise.Reject(e);
                });
            }, randomDelayTime);

            return delayedPromise;
        }
    }
}
