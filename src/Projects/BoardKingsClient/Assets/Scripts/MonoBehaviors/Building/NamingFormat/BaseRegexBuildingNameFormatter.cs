/*
 * Shared parsing for building prefab names. A subclass supplies a regex with the named groups
 * worldId, buildingId, gridCellCount and level, and implements GetName to build a name back from
 * the data. Parsing fills a BuildingPrefabData from those four groups.
 */
namespace BoardKings.Building.NamingFormat
{
	using System.Text.RegularExpressions;

	public abstract class BaseRegexBuildingNameFormatter : IBuildingNameFormatter
	{
		protected readonly Regex BuildingNameRegex;
		
		public abstract string GetName(BuildingPrefabData buildingPrefabData);

		public BaseRegexBuildingNameFormatter(Regex buildingNameRegex)
		{
			BuildingNameRegex = buildingNameRegex;
		}

		public bool CanParse(string filename)
		{
			return BuildingNameRegex.IsMatch(filename);
		}

		/// <summary>
		/// On a failed match, buildingPrefabData gets its default value and false is returned;
		/// gridCellCount becomes TileCount.
		/// </summary>
		public bool TryParseBuildingPrefabData(string filename, out BuildingPrefabData buildingPrefabData)
		{
			int worldId, buildingId, gridCellCount, level;
			bool matchedFormat = TryParseBuildingStatsWithRegex(filename, BuildingNameRegex, out worldId, out buildingId,
				out gridCellCount, out level);

			if (! matchedFormat)
			{
				buildingPrefabData = default(BuildingPrefabData);
				return false;
			}

			buildingPrefabData = new BuildingPrefabData
			{
				WorldId = worldId,
				BuildingId = buildingId,
				TileCount = gridCellCount,
				Level = level,
			};

			return true;
		}

		/// <summary>
		/// On no match every output is set to -1. The groups are parsed with int.Parse, which
		/// throws on values beyond int range.
		/// </summary>
		private bool TryParseBuildingStatsWithRegex(string filename, Regex regex, out int worldId, out int buildingId, out int gridCellCount, out int level)
		{
			Match gridCellNameMatch = regex.Match(filename);

			if (! gridCellNameMatch.Success)
			{
				worldId = -1;
				buildingId = -1;
				gridCellCount = -1;
				level = -1;

				return false;
			}

			worldId = int.Parse(gridCellNameMatch.Groups["worldId"].Value);
			buildingId = int.Parse(gridCellNameMatch.Groups["buildingId"].Value);
			level = int.Parse(gridCellNameMatch.Groups["level"].Value);
			gridCellCount = int.Parse(gridCellNameMatch.Groups["gridCellCount"].Value);

			return true;
		}
	}
}
