/*
 * Command that asks the game server mediator for three leaderboards, one request each, in this
 * order: global, regional, then friends. It returns nothing itself; results arrive separately.
 */
using strange.extensions.command.impl;
using BoardKings.Game.Communication;

namespace BoardKings.GUI.Leaderboard.Communication.Commands
{
  public class RequestLeaderboardCommand : Command
  {
    [Inject]
    public IGameServerMediatorService GameServerMediatorService { get; set; }

    public override void Execute()
    {
      GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Global);
      GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Regional);
      GameServerMediatorService.RequestLeaderboard(LeaderBoardType.Friends);
    }

  }
}
