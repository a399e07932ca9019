/*
 * Music kinds numbered from Local at zero; None sits at three, between Gatcha and TownHall.
 */
namespace BoardKings.Music
{
	public enum MusicType
	{
		Local,
		Mingle,
		Gatcha,
		None,
		TownHall,
		Party
	}
}
