/*
 * Builds the asset bundle name for a dependency building, using a D segment.
 */
using System;

namespace BoardKings.Building.BuildingLoader.AssetBundles
{
	[Serializable]
	public class DependencyBuildingRecord : BaseBuildingAssetBundleMappingRecord
	{
		//W01_D10_T16_LV02
		public override string GetAssetBundleName()
		{
			// Id and level are padded to two digits, so BuildingId 3, GridCellCount 4 and Level 1
			// give W01_D03_T4_LV01.
			return $"W01_D{BuildingId:00}_T{GridCellCount}_LV{Level:00}";
		}
	}
}
