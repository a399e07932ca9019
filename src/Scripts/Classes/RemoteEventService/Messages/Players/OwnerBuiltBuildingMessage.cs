/*
 * Payload routed to the BoardOwnerBuiltBuilding signal. It carries new building data, a building
 * index, the new board state and remote path tile data.
 */
using System.Collections.Generic;

using BoardKings.Building;
using BoardKings.Board.Data;
using BoardKings.Mingleboard.Data;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
  public class OwnerBuiltBuildingMessage : BaseRemotePlayerMessage
  {
    #region public data

    public BuildingData NewBuildingData      { get; set; }
    public short BuildingIndex     { get; set; }
    public BoardData NewBoardState     { get; set; }
    public List<RemotePathTileData> RemoteBoardTileData { get; set; }

    #endregion public data

    public OwnerBuiltBuildingMessage() {}
  }
}
