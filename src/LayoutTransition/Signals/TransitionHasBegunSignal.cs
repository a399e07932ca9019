/*
 * Parameterless Strange signal type, so its listeners receive no payload on dispatch.
 */
using strange.extensions.signal.impl;

namespace BoardKings.LayoutTransition.Signals
{
    public class TransitionHasBegunSignal : Signal
    {
    }
}
