/*
 * Bundle package type with a single GameObject property, tagged as the "Building" bundle member.
 */
using UnityEngine;
using MideRel.DownloadableContent.Data;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class BKBuildingAssetBundle : AbstractBundlePackage
    {
        [BundleMember("Building")]
        public GameObject BuildingGameObject { get; set; }


    }
}
