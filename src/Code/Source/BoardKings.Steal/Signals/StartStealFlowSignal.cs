/*
 * Signal carrying a byte array, the same payload type ShowStealSelectionCommand injects.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Steal.Signals
{
    public class StartStealFlowSignal : Signal<byte[]>
    {
    }
}
