/*
 * Signal with no arguments; both Mingleboard mediators listen for it to show their UI again.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.Signals
{
    public class MiniGameFinishedSignal : Signal
    {
        public MiniGameFinishedSignal()
        {
        }
    }
}
