/*
 * Leaderboard list rows are either a player or an invite.
 */
namespace BoardKings.GUI.Leaderboard.PlayerList
{
	public enum LeaderboardListItemType
	{
		Player,
		Invite
	}
}
