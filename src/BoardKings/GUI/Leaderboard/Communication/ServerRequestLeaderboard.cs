/*
 * Server request naming which leaderboard type to fetch.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GUI.Leaderboard.Communication
{
  public class ServerRequestLeaderboard : BaseServerRequest
  {
    public LeaderBoardType LeaderboardType { get; set; }
  }
}
