/*
 * Signal dispatched with the multiplier panel's new visibility while it is changing.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Multipliers.Signals
{
    public class MultiplierPanelVisibilityChangingSignal : Signal<bool>
    {
    }
}
