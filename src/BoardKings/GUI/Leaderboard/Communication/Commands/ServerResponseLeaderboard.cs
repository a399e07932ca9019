/*
 * Server response payload holding one leaderboard's players and the type of leaderboard they
 * belong to.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Player;

namespace BoardKings.Game.Communication.Leaderboards
{
  public class ServerResponseLeaderboard : BaseServerResponse
  {
    public List<BasePlayer> Leaderboard { get; set; }
    public LeaderBoardType LeaderboardType { get; set; }
  }
}
