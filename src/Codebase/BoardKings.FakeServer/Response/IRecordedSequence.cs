/*
 * Exposes a readable and writable index into a recorded sequence.
 */
namespace BoardKings.Game.ServerMock
{
    public interface IRecordedSequence
    {
        int CurrentRecordingIndex { get; set; }
    }
}
