/*
 * StrangeIoC signal that passes one bool with each dispatch.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Gatcha.Signals
{
    public class GatchaStateChanged : Signal<bool>
    {
    }
}
