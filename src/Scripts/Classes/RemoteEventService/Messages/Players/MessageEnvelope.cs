/*
 * Wraps one remote player message with the sequence number and Unix timestamp it arrived with, and
 * formats it for logs.
 */
using System;

using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
  public class MessageEnvelope
  {
    // fields naming according to server field naming, do not change.
    public int                    SequenceNumber;
    public long UnixTimestamp;
    public BaseRemotePlayerMessage Message;

    public MessageEnvelope() {}

    public override String ToString()
    {
      // The timestamp is left out; a null Message prints as empty.
      return String.Format("[MessageEnvelope: Sequence={0} Message={1}]", this.SequenceNumber, this.Message);
    }
  }
}
