using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Themes.ContentData;
using MideRel.Configuration.Interfaces;
using RSG;
using UnityEngine;

namespace BoardKings.Themes
{
    // Where each theme's assets come from: the themes included in the build load from the game's resources;
    // the others come as asset bundles from the content server, which this build has none of.
    public class ThemeAssetsProvider : IThemeAssetsProvider
    {
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        private ThemeData[] _themes = new ThemeData[0];
        private HashSet<string> _embeddedThemeNames;

        public void Initialize(ThemeData[] themeIds)
        {
            _themes = themeIds ?? new ThemeData[0];
        }

        public bool IsThemeAvailable(int themeId)
        {
            return IsEmbedded(themeId);
        }

        public IPromise GetThemeReadyPromise(int themeId)
        {
            return IsEmbedded(themeId)
                ? Promise.Resolved()
                : Promise.Rejected(new InvalidOperationException(string.Format("Theme {0} is not in the build and there is no content server to download it from", themeId)));
        }

        public AssetBundle GetBundleIfAvailable(int themeId)
        {
            return null;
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
            ThemeData fallback = _themes.FirstOrDefault(theme => GetEmbeddedThemeNames().Contains(theme.ThemeName));
            return fallback == null ? 0 : fallback.ThemeId;
        }

        private bool IsEmbedded(int themeId)
        {
            ThemeData theme = _themes.FirstOrDefault(data => data.ThemeId == themeId);
            return theme != null && GetEmbeddedThemeNames().Contains(theme.ThemeName);
        }

        private HashSet<string> GetEmbeddedThemeNames()
        {
            if (_embeddedThemeNames == null)
            {
                var configuration = ConfigurationManager.GetConfiguration<ThemeAssetBundleConfiguration>();
                _embeddedThemeNames = new HashSet<string>(configuration == null || configuration.ThemesIncludedInBuild == null
                    ? Enumerable.Empty<string>()
                    : configuration.ThemesIncludedInBuild.Select(theme => theme.ThemeName), StringComparer.OrdinalIgnoreCase);
            }

            return _embeddedThemeNames;
        }
    }
}
