/*
 * Serializable holder for a building's level count and its grid cell count.
 */
using System;

namespace BoardKings.Building
{
	[Serializable]
	public class BuildingConfigurationData
	{
		public int Levels
		{ get; set; }

		public int GridCellCount
		{ get; set; }
	}
}
