/*
 * A parameterless signal type that injection can tell apart from other signals.
 */
using strange.extensions.signal.impl;

namespace BoardKings.HyperPower.Signals
{
    public class HyperPowerStartSignal : Signal { }
}
