/*
 * Parameterless Strange signal; no data reaches listeners when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class SelfFocusPlayerSignal : Signal { }
}
