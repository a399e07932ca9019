/*
 * Move payload routed to the RemotePlayerMoved signal. It carries a step count and start tile,
 * both bytes limited to 0 to 255, an optional cop position, a landing action code, and lists of
 * quest and path tile data. ToString logs the sender, the start tile and the action.
 */
using System;
using System.Collections.Generic;

using BoardKings.Building;
using BoardKings.Mingleboard.Data;
using BoardKings.RemoteEventService.Messages.Data;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
  public class RemotePlayerMoveMessage : BaseRemotePlayerMessage
  {
    public RemotePlayerMoveMessage() {}

    #region public data

    public byte StepCount              { get; set; }
    public byte StartTile              { get; set; }
    public byte? NewCopPosition        { get; set; }
    public RealTimeLandingActionType   ActionType { get; set; }
    public List<BuildingUpgradeData> NewQuests { get; set; }
    public List<RemotePathTileData> RemoteBoardTileData { get; set; }

    #endregion public data

    public override String ToString()
    {
      return String.Format("[RemotePlayerMoveMessage:{0} FromTile={1}, ActionType={2}]", this.SenderPublicPlayerId, this.StartTile, this.ActionType);
    }
  }
}
