/*
 * Tournament leaderboard rows are either a tier or a player.
 */
namespace BoardKings.GUI.Trial.Tournament
{
	public enum TournamentLeaderboardItemType
    {
		Tier,
		Player
    }
}
