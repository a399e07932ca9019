/*
 * Configures the map bundle loader with its asset name, URL format and content type.
 */
using BoardKings.AssetBundles.Loaders;
using BoardKings.DownloadingStats;
using BoardKings.Utils.Web;

namespace BoardKings.ProgressionMap
{
    public class ProgressionMapLoader : AssetBundleLoader<ProgressionMapBundle, ProgressionMapBundleData, string>
    {
        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Maps/";
        public const string MAP_ASSET_NAME = "mapbundle";
        public const string ASSET_EXTENTION = "_map";

        public override string AssetName => MAP_ASSET_NAME;
        public override string UrlFormat => BUNDLE_ROOT_URL_FORMAT;
        public override ContentType ContentType => ContentType.Map;

        public override string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            // Ignores the version and combines the server URL with the bundle name plus "_map", so
            // a bundle "forest" becomes "forest_map".
            return UrlUtils.CombineUriToString(serverUrl, bundleName + ASSET_EXTENTION);
        }
    }
}
