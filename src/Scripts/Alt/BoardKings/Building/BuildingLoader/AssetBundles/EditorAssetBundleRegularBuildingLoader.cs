/*
 * Editor variant of the regular loader, built from a mapping array. It returns Never for non-house
 * types and defers to EditorAssetBundleBaseBuildingLoader for houses.
 */
using System;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class EditorAssetBundleRegularBuildingLoader : EditorAssetBundleBaseBuildingLoader
    {
        public EditorAssetBundleRegularBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings) : base(assetBundleMappings)
        {
        }

        public override BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            // The type filter runs first, so the base class only sees houses.
            if (!BuildingUtils.IsHouse(buildingData.Type))
            {
                return BuildingAvailabilityType.Never;
            }
            return base.GetBuildingAvailability(worldId, buildingData);
        }
    }
}
