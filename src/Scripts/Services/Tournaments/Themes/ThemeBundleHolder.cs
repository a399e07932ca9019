/*
 * Asset describing a theme bundle: a numeric id and version, an asset bundle name, and referenced
 * assets.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Theme Bundle")]
    public class ThemeBundleHolder : ScriptableObject
    {
        public int Id;
        public string AssetBundleName;
        public Object[] Assets;
        public int Version;
    }
}
