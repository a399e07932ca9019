/*
 * No-argument StrangeIoC signal, distinct by type so it binds independently.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Gatcha.Signals
{
    public class OpenBoxAnimationStartedSignal : Signal
    {
    }
}
