/*
 * Three pieces of state drive this class: the theme list from Initialize, downloaded bundles by
 * theme id, and pending download promises by theme id. GetThemeReadyPromise is the entry point.
 * Embedded or already downloaded themes resolve at once, a running download is shared, and
 * otherwise DownloadThemeBundle starts one. Every lookup searches only the list Initialize set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.Configuration;
using BoardKings.Themes.ContentData;
using BoardKings.Utils.Web;
using MideRel.Configuration.Interfaces;
using MideRel.DownloadableContent;
using MideRel.DownloadableContent.Data;
using MideRel.DownloadableContent.Interfaces;
using RSG;
using UnityEngine;

namespace BoardKings.Themes
{
    // Where each theme's assets come from: a theme included in the build (at its asset bundle version or a newer one)
    // loads from the game's resources; any other theme is downloaded as its asset bundle (named after its folder, at
    // its version) from the static files server, and loads from that bundle once it is there.
    public class ThemeAssetsProvider : IThemeAssetsProvider, IDlcUrlBuilder
    {
        private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Themes/";
        private const string UNKNOWN_THEME_ERROR_FORMAT = "Theme {0} is not known";
        private const string BUNDLE_ERROR_FORMAT = "Error for theme bundle {0}, {1}";

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        private ThemeData[] _themes = new ThemeData[0];
        private IDlcManager _dlcManager;
        private readonly Dictionary<int, AssetBundle> _bundles = new Dictionary<int, AssetBundle>();
        private readonly Dictionary<int, IPromise> _downloads = new Dictionary<int, IPromise>();

        public void Initialize(ThemeData[] themeIds)
        {
            // A null list becomes empty, so later lookups find no theme and report it as unknown
            // instead of throwing.
            _themes = themeIds ?? new ThemeData[0];
        }

        public bool IsThemeAvailable(int themeId)
        {
            // A download still in flight does not count; use GetThemeReadyPromise to wait for one.
            return IsEmbedded(themeId) || _bundles.ContainsKey(themeId);
        }

        public IPromise GetThemeReadyPromise(int themeId)
        {
            if (IsEmbedded(themeId) || _bundles.ContainsKey(themeId))
            {
                return Promise.Resolved();
            }

            IPromise download;
            // Sharing the pending promise keeps two callers from starting two downloads of the
            // same bundle.
            return _downloads.TryGetValue(themeId, out download) ? download : DownloadThemeBundle(themeId);
        }

        public AssetBundle GetBundleIfAvailable(int themeId)
        {
            AssetBundle bundle;
            return _bundles.TryGetValue(themeId, out bundle) ? bundle : null;
        }

        public ThemeAssetsSourceType GetThemeSourceType(int themeId)
        {
            return IsEmbedded(themeId) ? ThemeAssetsSourceType.Resources : ThemeAssetsSourceType.AssetBundle;
        }

        public IPromise PrioritizeThemes(ThemeData[] themeIds)
        {
            return Promise.All(themeIds.Where(theme => theme != null).Select(theme => GetThemeReadyPromise(theme.ThemeId)));
        }

        public int GetLocalFallbackThemeId()
        {
            // This is the first embedded theme in Initialize's order, or 0 when none is embedded.
            ThemeData fallback = _themes.FirstOrDefault(theme => IsEmbedded(theme.ThemeId));
            return fallback == null ? 0 : fallback.ThemeId;
        }

        public string BuildUrl(string serverUrl, string bundleName, int bundleVersion)
        {
            // The version argument does not enter the URL; only the server URL and the bundle name
            // are joined.
            return UrlUtils.CombineUriToString(serverUrl, bundleName);
        }

        private IPromise DownloadThemeBundle(int themeId)
        {
            ThemeData theme = GetTheme(themeId);
            if (theme == null)
            {
                return Promise.Rejected(new InvalidOperationException(string.Format(UNKNOWN_THEME_ERROR_FORMAT, themeId)));
            }

            if (_dlcManager == null)
            {
                // The DLC manager is created on the first download that needs it and then reused;
                // this instance serves as its URL builder.
                _dlcManager = new DlcManager(this, DownloadingStats.ContentType.Theme);
            }

            var promise = new Promise();
            // The promise is registered before the request starts, so a caller arriving meanwhile
            // receives this same promise.
            _downloads[themeId] = promise;
            string assetBundleBaseUrl = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>().AssetBundleBaseUrl;
            // For example, theme 3 named "Forest" gives "03_Forest" from the folder format, which
            // is lowercased to "03_forest".
            string bundleName = ThemeNamingConsts.GetThemeRelativeFolderName(theme.ThemeId, theme.ThemeName).ToLower();
            var downloadParams = new BundleDownloadParams(string.Format(BUNDLE_ROOT_URL_FORMAT, assetBundleBaseUrl, BKPlatformUtils.GetPlatform()), bundleName, theme.AssetBundleVersion);
            _dlcManager.GetBundlePackage(downloadParams, package =>
            {
                // The entry is removed on both outcomes, so a failed theme is retried by the next
                // GetThemeReadyPromise call.
                _downloads.Remove(themeId);
                // A timeout, any error text or a missing bundle each count as failure.
                if (package.IsTimedout || !string.IsNullOrEmpty(package.Error) || package.AssetBundle == null)
                {
                    promise.Reject(new Exception(string.Format(BUNDLE_ERROR_FORMAT, bundleName, package.Error)));
                    return;
                }

                _bundles[themeId] = package.AssetBundle;
                promise.Resolve();
            });

            return promise;
        }

        private ThemeData GetTheme(int themeId)
        {
            return _themes.FirstOrDefault(theme => theme.ThemeId == themeId);
        }

        private bool IsEmbedded(int themeId)
        {
            ThemeData theme = GetTheme(themeId);
            var configuration = ConfigurationManager.GetConfiguration<ThemeAssetBundleConfiguration>();
            // A theme counts as embedded when the build configuration lists the same name,
            // compared case-insensitively, at a bundle version at least the theme's. For example,
            // build version 4 covers a theme at 3 or 4 but not at 5. A missing configuration or
            // list makes every theme remote.
            return theme != null && configuration != null && configuration.ThemesIncludedInBuild != null
                && configuration.ThemesIncludedInBuild.Any(embedded => string.Equals(embedded.ThemeName, theme.ThemeName, StringComparison.OrdinalIgnoreCase)
                                                                    && embedded.AssetBundleVersion >= theme.AssetBundleVersion);
        }
    }
}
