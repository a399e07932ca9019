/*
 * Base server request that adds which leaderboard type is being asked for.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GUI.Leaderboard.Communication
{
    public class BaseServerRequestLeaderboard : BaseServerRequest
    {
        public LeaderBoardType LeaderboardType { get; set; }
    }
}
