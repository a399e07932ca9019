/*
 * Builds the store page link for the running platform: iOS uses the App Store format with the
 * configured Apple ID, and every other platform falls through to the Google Play format with the
 * bundle ID.
 */
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.Utils;

namespace BoardKings.Utils
{
    public class StoreUrlUtility : IStoreUrlUtility
    {
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        const string GOOGLE_PLAY_URL_FORMAT = "https://play.google.com/store/apps/details?id={0}";
        const string APP_STORE_URL_FORMAT = "https://itunes.apple.com/app/id{0}";
        public string GetPlatformStoreUrl()
        {
            if (TargetPlatformHelper.CurrentDeploymentPlatform == TargetPlatformType.iOS)
            {
                return string.Format(APP_STORE_URL_FORMAT, ConfigurationManager.GetConfiguration<BuildConfiguration>().AppleId);
            }
            // Both branches read BuildConfiguration again on each call.
            return string.Format(GOOGLE_PLAY_URL_FORMAT, ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleId);
        }
    }
}
