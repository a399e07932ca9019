/*
 * Signal whose dispatch carries no payload.
 */
namespace BoardKings.Board.Signals
{
    public class OwnBoardDataInitializedSignal : strange.extensions.signal.impl.Signal 
    {
    }
}
