/*
 * Remote player message naming one tile by byte index, together with a cop type.
 */
using BoardKings.Police;

namespace BoardKings.RemoteEventService.Messages.Players
{
  public class IssueCopMessage : Common.BaseRemotePlayerMessage
  {
    public byte TileIndex { get; set; }

    public CopType CopType { get; set; }
  }
}
