/*
 * Strange signal with no payload, dispatched and heard without any arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class JailFineCollectedSignal : Signal {}
}
