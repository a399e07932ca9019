/*
 * Unity asset, creatable from the Scriptables menu, that wraps one bundle manifest so it can be
 * stored as an asset and loaded from Resources.
 */
using BoardKings.Themes.ContentData;
using UnityEngine;
using UnityEngine.Serialization;

namespace BoardKings.AssetBundles
{
    [CreateAssetMenu(menuName = "Scriptables/Asset Bundle Manifest")]
    public class BKAssetBundleManifestScriptable : ScriptableObject
    {
        public BKAssetBundleManifest AssetBundleManifest;
    }
}
