/*
 * Builds a bundle URL from the server address, the current runtime platform name and the bundle
 * name plus a .unity3d suffix.
 */
using MideRel.DownloadableContent.Interfaces;

using UnityEngine;

namespace MideRel.DownloadableContent
{
    public class DefaultDlcUrlBuilder : IDlcUrlBuilder
    {
        private const string UNITY_BUNDLE_EXTENTION = ".unity3d";

        public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            var platform = Application.platform;
            // serverUrl S, platform Android and bundle ui give S/Android/ui.unity3d; bundleVersion
            // is not used.
            var url = string.Format("{0}/{1}/{2}{3}", serverUrl, platform, bundleName, UNITY_BUNDLE_EXTENTION);
            return url;
        }
    }
}
