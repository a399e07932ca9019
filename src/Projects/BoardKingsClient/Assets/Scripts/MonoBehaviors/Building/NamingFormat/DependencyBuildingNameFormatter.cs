/*
 * Parses and builds dependency building prefab names of the form W.._D.._T.._LV... Parsing ignores
 * case and ignores any text after the level digits.
 */
namespace BoardKings.Building.NamingFormat
{
	using System.Text.RegularExpressions;

	public class DependencyBuildingNameFormatter : BaseRegexBuildingNameFormatter
	{
		public static readonly IBuildingNameFormatter Instance = new DependencyBuildingNameFormatter();

		public DependencyBuildingNameFormatter()
			: base(
				new Regex(@"^W(?<worldId>\d+)_D(?<buildingId>\d+)_T(?<gridCellCount>\d+)_LV(?<level>\d+)",
					RegexOptions.IgnoreCase))
		{
		}

		public override string GetName(BuildingPrefabData buildingPrefabData)
		{
			// World, building and level are padded to two digits; tiles are not. Example: 3, 7, 4
			// tiles and level 12 give W03_D07_T4_LV12.
			return string.Format("W{0:00}_D{1:00}_T{2}_LV{3:00}",
				buildingPrefabData.WorldId,
				buildingPrefabData.BuildingId,
				buildingPrefabData.TileCount,
				buildingPrefabData.Level);
		}
	}
}
