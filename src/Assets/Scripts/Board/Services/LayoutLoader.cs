/*
 * Configures the generic asset bundle loader for layout bundles: the asset name inside each
 * bundle, a URL format ending in a Layouts folder, and the Layout content type. The hook for a
 * loaded asset does nothing extra.
 */
using BoardKings.AssetBundles;
using BoardKings.AssetBundles.Loaders;
using BoardKings.DownloadingStats;
using BoardKings.LoginSettings;

namespace BoardKings.Board.Services
{
    public class LayoutLoader : AssetBundleLoader<SO_LayoutConnections, LayoutBundleData, string>
    {
        public const string LAYOUT_ASSET_NAME = "layoutconfig";

        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Layouts/";    
        
        public override string AssetName => LAYOUT_ASSET_NAME;

        public override string UrlFormat => BUNDLE_ROOT_URL_FORMAT;
         
        public override ContentType ContentType => ContentType.Layout;

        protected override void HandleBundleAssetLoadedInternal(SO_LayoutConnections layout)
        {
        }
    }
}
