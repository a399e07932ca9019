/*
 * Parses and builds regular building prefab names of the form W.._B.._T.._LV..; parsing ignores
 * case and any trailing text.
 */
namespace BoardKings.Building.NamingFormat
{
	using System.Text.RegularExpressions;

	public class RegularBuildingNameFormatter : BaseRegexBuildingNameFormatter
	{
		public static readonly IBuildingNameFormatter Instance = new RegularBuildingNameFormatter();

		public RegularBuildingNameFormatter()
			: base(
				new Regex(@"^W(?<worldId>\d+)_B(?<buildingId>\d+)_T(?<gridCellCount>\d+)_LV(?<level>\d+)", RegexOptions.IgnoreCase))
		{
		}

		public override string GetName(BuildingPrefabData buildingPrefabData)
		{
			// Example: world 1, building 5, 2 tiles and level 3 give W01_B05_T2_LV03.
			return string.Format("W{0:00}_B{1:00}_T{2}_LV{3:00}",
				buildingPrefabData.WorldId,
				buildingPrefabData.BuildingId,
				buildingPrefabData.TileCount,
				buildingPrefabData.Level);
		}
	}
}
