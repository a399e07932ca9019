/*
 * Strange signals for inventory events. Two carry nothing, one carries an OpenInventorySourceType,
 * and one carries an int.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.InventoryPanel.Signals
{
    public class CompleteSetClosedSignal : Signal
    {
    }

    public class InventoryDidDisappearSignal : Signal
    {
    }

    public class OpenInventoryPanelSignal : Signal<OpenInventorySourceType>
    {
    }

    public class PlayerCompletedSetSignal : Signal<int>
    {
    }
}
