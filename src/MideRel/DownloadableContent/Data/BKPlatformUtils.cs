using MideRel.Utils;

namespace MideRel.DownloadableContent.Data
{
    public static class BKPlatformUtils
    {
        /// <summary>
        /// Name of the platform folder that holds the asset bundles built for the deployment platform.
        /// </summary>
        public static string GetPlatform()
        {
            switch (TargetPlatformHelper.CurrentDeploymentPlatform)
            {
                case TargetPlatformType.Android:
                case TargetPlatformType.Amazon:
                    return "Android";
                case TargetPlatformType.iOS:
                    return "iOS";
                case TargetPlatformType.Facebook:
                    return "WebGL";
                default:
                    return TargetPlatformHelper.CurrentDeploymentPlatform.ToString();
            }
        }
    }
}
