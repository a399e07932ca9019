/*
 * Supplies map bundles through the shared asset bundle provider base. Initialize stores the layout
 * map and takes the remote manifest's map entries, or an empty array when there are none, before
 * running the base initialization. Remote lookups match by Id in that array, and local lookups
 * match by Id in the local manifest. The loader is reset once when the context is destroyed.
 */
using System.Linq;
using BoardKings.AssetBundles.Loaders;
using BoardKings.LoginSettings;
using RSG;
using UnityEngine;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapProvider : AssetBundleProvider<ProgressionMapBundle, ProgressionMapBundleData, string,
        ProgressionMapLoader>, IProgressionMapProvider
    {
        private const string LOGGER_PREFIX = "Maps";
        private const string MAP_PATH_FORMAT = "Maps/{0}/MapBundle";
        private const string MAP_ERROR_FORMAT = "Could not find map id {0}";

        protected ProgressionMapBundleData[] _maps;

        public LayoutMap LayoutMap { get; private set; }

        protected override bool UseLocalBundlesForDevelopment => _assetBundleConfiguration.UseLocalLayoutsForDevelopment;
        protected override string LocalPathFormat => MAP_PATH_FORMAT;
        protected override string LocalErrorFormat => MAP_ERROR_FORMAT;
        protected override string RemoteErrorFormat => MAP_ERROR_FORMAT;

        [PostConstruct]
        public void PostConstruct()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
            // AddOnce runs the reset a single time when the context is destroyed.
            ContextBeingDestroyedSignal.AddOnce(_loader.Reset);
        }

        public void Initialize(LayoutMap layoutMap)
        {
            LayoutMap = layoutMap;
            _maps = AssetBundleService.RemoteManifest.MapBundles;

            if (_maps == null)
            {
                // The empty array keeps GetRemoteData's lookup from running on null.
                _maps = new ProgressionMapBundleData[0];
            }

            InitializeInternal();
        }

        protected override IPromise<ProgressionMapBundle> GetAssetBundleInternalRemotePromise(string assetId)
        {
            var data = GetRemoteData(assetId);

            // Ids missing from the manifest still go through the loader with version 0, so this
            // method does not return a null promise for them.
            if (data == null)
            {
                return _loader.GetAssetBundlePromise(new ProgressionMapBundleData
                {
                    Id = assetId,
                    Version = 0 // That's non existent map (we wont be able to find it any way)
                });
            }

            return _loader.GetAssetBundlePromise(data);
        }

        protected override ProgressionMapBundleData GetRemoteData(string assetId)
        {
            // Returns null when no manifest entry has this id; it depends on Initialize having set
            // _maps.
            return _maps.FirstOrDefault(asset => asset.Id == assetId);
        }

        protected override ProgressionMapBundleData GeLocalData(string assetId)
        {
            return AssetBundleService.LocalManifest.MapBundles.FirstOrDefault(map => map.Id == assetId);
        }
    }
}
