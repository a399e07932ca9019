/*
 * Gives the generic asset bundle loader the asset name, URL format and content type for platformer
 * progression bundles. BuildUrl appends "_map" to the bundle name and joins the result to the
 * server URL, ignoring the version. A bundle "world1" therefore resolves to the server URL plus
 * "world1_map". Nothing extra happens once the bundle loads.
 */
using BoardKings.AssetBundles.Loaders;
using BoardKings.DownloadingStats;

namespace BoardKings.Platformer.Progression
{
    public class PlatformerProgressionLoader : AssetBundleLoader<PlatformerProgressionBundle, PlatformerProgressionBundleData, string>
    {
        public const string PLATFORMER_ASSET_NAME = "platformerprogressionbundle";
        public const string ASSET_EXTENTION = "_map";

        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Platformers/Progression/";

        public override string AssetName => PLATFORMER_ASSET_NAME;
        public override string UrlFormat => BUNDLE_ROOT_URL_FORMAT;
        public override ContentType ContentType => ContentType.PlatformerProgression;
        
        

        public override string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            return BoardKings.Utils.Web.UrlUtils.CombineUriToString(serverUrl, bundleName + ASSET_EXTENTION);
        }

        protected override void HandleBundleAssetLoadedInternal(PlatformerProgressionBundle progressionBundle)
        {
        }
    }
}
