/*
 * Parameterless Strange signal; listeners receive no payload when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class JailPlayerInstantSignal : Signal { }
}
