/*
 * Editor variant of the dependency loader, built from a mapping array. It returns Never for types
 * that BuildingUtils.IsDependency rejects and defers to EditorAssetBundleBaseBuildingLoader
 * otherwise.
 */
using System;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    public class EditorAssetBundleDependencyBuildingLoader : EditorAssetBundleBaseBuildingLoader
    {
        public EditorAssetBundleDependencyBuildingLoader(BaseBuildingAssetBundleMappingRecord[] assetBundleMappings) : base(assetBundleMappings)
        {
        }

        public override BuildingAvailabilityType GetBuildingAvailability(int worldId, BuildingData buildingData)
        {
            // The type filter runs first, so the base class only sees dependency buildings.
            if (!BuildingUtils.IsDependency(buildingData.Type))
            {
                return BuildingAvailabilityType.Never;
            }
            return base.GetBuildingAvailability(worldId, buildingData);
        }
    }
}
