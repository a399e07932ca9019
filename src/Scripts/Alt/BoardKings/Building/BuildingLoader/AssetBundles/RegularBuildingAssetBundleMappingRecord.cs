/*
 * Builds a regular building's asset bundle name from its world, building id, grid cell count and
 * level, forced to lowercase.
 */
using System;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    [Serializable]
    public class RegularBuildingAssetBundleMappingRecord : BaseBuildingAssetBundleMappingRecord
    {
        public override string GetAssetBundleName()
        {
            return string.Format(BuildingConsts.BUILDING_RESOURCE_FORMAT, WorldId, BuildingId, GridCellCount, Level).ToLowerInvariant();
        }
    }
}
