/*
 * Command that hands a received player list and its leaderboard type to the leaderboard model. The
 * model sorts and stores the list, then announces the update.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using BoardKings.Player;

namespace BoardKings.GUI.Leaderboard.Communication.Commands
{
  public class ResponseLeaderboardCommand : Command
  {
    [Inject]
    public List<BasePlayer> ParamLeaderboardList { get; set; }

    [Inject]
    public ILeaderboardModel LeaderboardModel { get; set; }

    [Inject]
    public LeaderBoardType ParamLeaderboardType { get; set; }

    public override void Execute()
    {
      LeaderboardModel.UpdateLeaderboardList(ParamLeaderboardList, ParamLeaderboardType);
    }
  }
}
