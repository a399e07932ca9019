/*
 * Payload-free strange signal; its listeners are dispatched with no arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Game.Communication.Signals
{
    public class CheckConnectivitySignal : Signal
    {
    }
}
