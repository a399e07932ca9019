/*
 * Serializable record that ties a world, building, grid cell count and level to a bundle version
 * and CRC; each subclass supplies the bundle name.
 */
using System;
using UnityEngine;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
    [Serializable]
    public abstract class BaseBuildingAssetBundleMappingRecord
    {
        public int WorldId;
        public int BuildingId;
        public int GridCellCount;
        public int Level;
        public int AssetBundleVersion;
        public int AssetBundleCRC;

        public abstract string GetAssetBundleName();
    }
}
