/*
 * Exposes a read-only integer communication sequence value.
 */
namespace BoardKings.Game.ServerMock
{
    public interface IPreRecordedSequencer
    {
        int CurrentCommunicationSequence { get; }
    }
}
