/*
 * A mapping record whose bundle name is formatted from world, building id, grid cell count and
 * level, then lowercased.
 */
using System;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    [Serializable]
    public class DependencyBuildingAssetBundleMappingRecord : BaseBuildingAssetBundleMappingRecord
    {
        public override string GetAssetBundleName()
        {
            return string.Format(BuildingConsts.DEPENDENCY_RESOURCE_FORMAT, WorldId, BuildingId, GridCellCount, Level).ToLowerInvariant();
        }
    }
}
