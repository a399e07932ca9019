/*
 * Serializable record naming a theme's asset bundle along with its id and version.
 */
using System;
using BoardKings.AssetBundles;

namespace BoardKings.Themes.ContentData
{
    [Serializable]
    public class ThemeBundleData
    {
        public int Id;
        public int Version;
        public string AssetBundleName;
    }
}
