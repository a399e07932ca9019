/*
 * Remote player message carrying cop positions as a list of byte values.
 */
using System.Collections.Generic;

namespace BoardKings.RemoteEventService.Messages.Players
{
  public class PoliceRefreshMessage : Common.BaseRemotePlayerMessage
  {
    public List<byte> CopsPositions;
  }
}
