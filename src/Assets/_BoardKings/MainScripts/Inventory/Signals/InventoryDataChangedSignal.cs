/*
 * Declares a Signal subclass whose dispatch carries no payload.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Inventory.Signals
{
    public class InventoryDataChangedSignal : Signal { }
}
