/*
 * Serializable record pairing a theme id with an asset bundle name and version.
 */
using UnityEngine;

namespace BoardKings.Themes.ContentData
{
    [System.Serializable]
    public class ThemeRawBundleData
    {
        public int Id;
        public string AssetBundleName;
        public int Version;
    }
}
