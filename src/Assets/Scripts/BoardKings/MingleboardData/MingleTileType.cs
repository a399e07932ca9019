/*
 * Byte-backed tile kinds, from PiggyBank at zero through MingleCard at eleven.
 */
namespace BoardKings.Mingleboard.Data
{
	public enum MingleTileType : byte
	{
		PiggyBank = 0,
		Damage,
		Destroy,
		Occupy,
		Cop,
		TrainStation,
		Key,
		Cash,
		Premium,
		Empty,
		EscapeJailTile,
		MingleCard
	}
}
