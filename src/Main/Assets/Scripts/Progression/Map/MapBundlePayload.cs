/*
 * Mutable per-map state shared by the map mediator and map view: layout data, list index, bundle
 * promise, loading and reveal flags.
 */
using BoardKings.LoginSettings;
using RSG;

namespace BoardKings.ProgressionMap
{
    public class MapBundlePayload
    {
        public int Index;
        public LayoutData Data;
        public IPromise<ProgressionMapBundle> BundlePromise;
        public float TimeWait;
        public bool HasLoading;
        public int RevealAtLevel;
        public bool IsFutureMap;
        public bool RefreshVisuals;
    }
}
