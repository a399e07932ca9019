/*
 * Builds the asset bundle name for a regular building, using a B segment.
 */
using System;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
	[Serializable]
	public class RegularBuildingRecord : BaseBuildingAssetBundleMappingRecord
	{
		//W01_B04_T08_LV00
		public override string GetAssetBundleName()
		{
			// With BuildingId 4, GridCellCount 12 and Level 0, this yields W01_B04_T12_LV00.
			return $"W01_B{BuildingId:00}_T{GridCellCount}_LV{Level:00}";
		}
	}
}
