/*
 * Signal that carries a BoardData payload to its listeners.
 */
using BoardKings.Board.Data;

namespace BoardKings.Board.Signals
{
    public class KickOffInitializeBoardSignal : strange.extensions.signal.impl.Signal<BoardData>
    {
    }
}
