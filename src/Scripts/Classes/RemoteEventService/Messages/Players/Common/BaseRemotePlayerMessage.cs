/*
 * Base data for remote-player messages: sender and target board ids, the sender's player data, a
 * board owner score delta and a sender resource delta. The resource-transfer subclass adds a delta
 * for the target player. TargetPublicBoardId is compared with the registered board when messages
 * arrive, and GetBasePublicPlayer pairs Player with SenderPublicPlayerId.
 */
using System;

using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Player;

using BoardKings.RemoteEventService.Messages.Data;

namespace BoardKings.RemoteEventService.Messages.Players.Common
{
  public abstract class BaseRemotePlayerMessage
  {
    public String SenderPublicPlayerId { get; set; }
    public String TargetPublicBoardId  { get; set; }

    #region public data

    public BasePlayer Player { get; set; }

    public int        BoardOwnerScoreDelta         { get; set; }
    public BKResource SenderPlayerResourceDelta    { get; set; }

    #endregion public data

    protected BaseRemotePlayerMessage()
    {
    }

    public BasePublicPlayer GetBasePublicPlayer()
    {
      return new BasePublicPlayer(this.Player, this.SenderPublicPlayerId);
    }
  }

  public abstract class BaseResourcesTransferMessage : BaseRemotePlayerMessage
  {
    #region public data

    public BKResource TargetPlayerResourcesDelta    { get; set; }

    #endregion public data

    protected BaseResourcesTransferMessage() {}
  }
}
