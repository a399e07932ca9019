/*
 * Theme identifiers numbered implicitly from Basic at 0 to Arcade at 21, so inserting or
 * reordering members shifts every later value.
 */
namespace BoardKings.Layouts.Tool
{
	public enum ThemeType
	{
		Basic,
		Pirates,
		CandyLand,
		Futuristic,
		Inferno,
		WildWest,
		Polar,
		Swaga,
		MetalJacket,
		Medieval,
		SpaceTrip,
		Bunsylvania,
		Arabunnian,
		Moonbase,
		FilmNoir,
		WorldCup,
		ModernArt,
		Prehistoric,
		MadScientist,
		China,
		FishermensVillage,
		Arcade,
		
	}
}
