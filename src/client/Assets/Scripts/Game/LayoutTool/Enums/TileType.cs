namespace BoardKings.Layouts.Tool
{
	public enum TileType
	{
		Regular,
		Townhall,
		Police,
		Train,
		Piggy,
		Card,
		Steal,
		Gatcha,
		LandmarkRegular,
		LandmarkCard,
		MingleOccupy,
		MingleDestroy,
		MingleDamage,
		MingleGem,
		MingleCoin,
		MinglePiggy,
		Empty,
		Transition,
		LandmarkSpecial,
		LayoutGame,
		WildCard,
		Crm
	}
}
