/*
 * Sits in front of another loader and keeps up to _maxCacheSize inactive copies of loaded
 * buildings, keyed by world and building identifier. A cache hit hands out a fresh clone and moves
 * the key to the front of the usage list. A miss loads through the inner loader and stores a clone
 * of the result. When the list grows past the limit, the least recently used copy is cleaned up
 * and dropped.
 */
using System.Collections.Generic;
using RSG;

namespace BoardKings.Building.BuildingLoader.ProxyCached
{
    // Keeps the last loaded models (up to a number) and hands out copies of them instead of loading again.
    public class ProxyCachedBuildingLoader : IBuildingLoader
    {
        private readonly IBuildingLoader _internalBuildingLoader;
        private readonly int _maxCacheSize;
        private readonly Dictionary<string, ILoadedBuilding> _cache = new Dictionary<string, ILoadedBuilding>();
        /// <summary>
        /// Most recently used key first. It holds exactly the keys in _cache, so the two are always
        /// changed together.
        /// </summary>
        private readonly LinkedList<string> _usageOrder = new LinkedList<string>();

        public ProxyCachedBuildingLoader(IBuildingLoader internalBuildingLoader, int maxCacheSize)
        {
            _internalBuildingLoader = internalBuildingLoader;
            _maxCacheSize = maxCacheSize;
        }

        public void PreloadAll()
        {
            _internalBuildingLoader.PreloadAll();
        }

        public BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            // A cached building always counts as Immediately, whatever the inner loader would say.
            return _cache.ContainsKey(GetKey(worldId, buildingData)) ? BuildingAvailabilityType.Immediately : _internalBuildingLoader.GetBuildingAvailability(worldId, buildingData);
        }

        public IPromise PreloadBuilding(int worldId, BuildingData buildingData)
        {
            // Preloading does not fill the cache; only LoadBuilding stores copies.
            return _cache.ContainsKey(GetKey(worldId, buildingData)) ? Promise.Resolved() : _internalBuildingLoader.PreloadBuilding(worldId, buildingData);
        }

        public IPromise<ILoadedBuilding> LoadBuilding(int worldId, BuildingData buildingData)
        {
            string key = GetKey(worldId, buildingData);
            ILoadedBuilding cached;
            if (_cache.TryGetValue(key, out cached))
            {
                _usageOrder.Remove(key);
                _usageOrder.AddFirst(key);
                // The caller gets its own clone, so the stored, inactive copy stays untouched for
                // later hits.
                return Promise<ILoadedBuilding>.Resolved(SimpleLoadedBuilding.Clone(cached));
            }

            return _internalBuildingLoader.LoadBuilding(worldId, buildingData).Then(loadedBuilding =>
            {
                // Another load of the same key may have finished first, and a result without a
                // GameObject cannot be copied, so both cases are skipped.
                if (!_cache.ContainsKey(key) && loadedBuilding.GameObject != null)
                {
                    // The caller keeps the instance that was loaded, while the cache stores a
                    // separate clone.
                    Add(key, SimpleLoadedBuilding.Clone(loadedBuilding));
                }

                return loadedBuilding;
            });
        }

        private void Add(string key, ILoadedBuilding loadedBuilding)
        {
            // The stored copy is deactivated so it stays hidden in the scene while it waits to be
            // cloned.
            loadedBuilding.GameObject.SetActive(false);
            _cache[key] = loadedBuilding;
            _usageOrder.AddFirst(key);
            // Eviction starts from the tail. With a limit of 2 and keys B, A cached, adding C
            // gives C, B, A, so A is cleaned up and removed. A limit of 0 evicts every new entry
            // at once.
            while (_usageOrder.Count > _maxCacheSize)
            {
                string oldest = _usageOrder.Last.Value;
                _usageOrder.RemoveLast();
                _cache[oldest].CleanUp();
                _cache.Remove(oldest);
            }
        }

        private static string GetKey(int worldId, BuildingData buildingData)
        {
            return worldId + ":" + BuildingUtils.GetBuildingIdentifierFromBuildingData(buildingData);
        }
    }
}
