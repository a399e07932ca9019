/*
 * Base server response that adds the leaderboard type its data belongs to.
 */
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Player;

namespace BoardKings.Game.Communication.Leaderboards
{
    public class BaseServerResponseLeaderboard : BaseServerResponse
    {
        public LeaderBoardType LeaderboardType { get; set; }
    }
}
