/*
 * Pair of longs, a sequence number and a Unix time. Clone returns a new instance holding the same
 * values, so editing one never changes the other.
 */
namespace BoardKings.Game.Communication
{
    public class RemotePlayerOplogMetadata
    {
        public long SequenceNumber { get; set; }

        public long UnixTime { get; set; }

        public RemotePlayerOplogMetadata Clone()
        {
            return new RemotePlayerOplogMetadata()
            {
                SequenceNumber = SequenceNumber,
                UnixTime = UnixTime,
            };
        }
    }
}
