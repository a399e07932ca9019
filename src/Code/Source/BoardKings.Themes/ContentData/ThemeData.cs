/*
 * Describes one theme's content: idols split into three rarity arrays, two dice, an id, a name and
 * an asset bundle version. Extension methods flatten the idols and dice into lists, and Themes
 * wraps an array of theme entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace BoardKings.Themes.ContentData
{
	public class ThemeData
	{
		public Idol[] CommonIdolz { get; set; }
		public Idol[] RareIdolz { get; set; }
		public Idol[] LegendaryIdolz { get; set; }
		public Dice CommonDice { get; set; }
		public Dice RareLegendaryDice { get; set; }
		public int ThemeId { get; set; }
		public string ThemeName { get; set; }
		public int AssetBundleVersion { get; set; }
	}

	public static class ThemeDataExtensions
	{
		public static List<Idol> GetAllIdols(this ThemeData themeData)
		{
			// Idols come out in common, rare, then legendary order. Concat throws
			// ArgumentNullException if any of the three arrays is null.
			return themeData.CommonIdolz.Concat(themeData.RareIdolz).Concat(themeData.LegendaryIdolz).ToList();
		}

		public static List<Dice> GetAllDice(this ThemeData themeData)
		{
			// The list always has two entries, common first; a null dice property becomes a null
			// element.
			return new List<Dice>{themeData.CommonDice,themeData.RareLegendaryDice};
		}
	}

	public class Themes
	{
		public ThemeData[] ThemesData { get; set; }
	}
}
