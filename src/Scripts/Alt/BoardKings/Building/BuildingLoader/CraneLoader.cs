/*
 * Picks a crane prefab by level from the array handed to SetCranes and wraps it in a pooled
 * ILoadedBuilding. Until SetCranes receives a non-empty array, GetCrane returns null. Each wrapper
 * takes an instance from the prefab's FastPool only when its GameObject is first read, and hands
 * it back to the pool in CleanUp.
 */
using RSG;

namespace BoardKings.Building.BuildingLoader
{
    public class CraneLoader : ICraneLoader
    {
        private class LoadedCrane : ILoadedBuilding
        {
            private readonly BuildingOffsetData offset;
            private UnityEngine.GameObject cache;
            private readonly FastPool pool;

            public LoadedCrane(UnityEngine.GameObject obj, BuildingOffsetData offset)
            {
                this.offset = offset;
                pool = FastPoolManager.GetPool(obj, true);
            }

            public UnityEngine.GameObject GameObject
            {
                get 
                { 
                    // The instance is created on first access and kept until CleanUp, so repeated
                    // reads return the same object.
                    if (cache == null && pool != null) {
                        cache = pool.FastInstantiate(null);
                    }
                    return cache; 
                }
            }

            public BuildingOffsetData BuildingOffsetData
            {
                get { return offset; }
            }

            public void CleanUp()
            {
                pool.FastDestroy(cache);
                cache = null;
            }
        }

        private BuildingCrane[] _cranes;

        public CraneLoader()
        {
        }
        
        public void SetCranes(BuildingCrane[] cranes)
        {
            _cranes = cranes;
        }
        
        /// <summary>
        /// Returns the first crane in array order whose Level is at least forLevel, falling back to
        /// the last crane. With levels 1, 3 and 5, a request for 4 gives the level-5 crane, and a
        /// request for 9 gives it as well.
        /// </summary>
        public ILoadedBuilding GetCrane(int forLevel)
        {
            
            if (_cranes == null || _cranes.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < _cranes.Length; i++)
            {
                if (_cranes[i].Level >= forLevel || i == _cranes.Length - 1)
                {
                    // Only the y of LocalQuestOffset is set, taken from the crane's YOffset;
                    // everything else keeps its default.
                    var offset = new BuildingOffsetData
                    {
                        LocalQuestOffset = { y = _cranes[i].YOffset }
                    };
                    var loadedCrane = new LoadedCrane(_cranes[i].gameObject, offset);
                    return loadedCrane;
                }
            }

            return null;
        }
    }
}
