/*
 * Message with no fields beyond the base, routed to RemotePlayerLeftJail; ToString shows only the
 * sender's public player id.
 */
using System;

using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
  public sealed  class RemotePlayerLeaveJailMessage : BaseRemotePlayerMessage
  {
    public RemotePlayerLeaveJailMessage() {}

    public override String ToString()
    {
      return String.Format("[RemotePlayerLeaveJailMessage:{0}]", this.SenderPublicPlayerId);
    }
  }
}
