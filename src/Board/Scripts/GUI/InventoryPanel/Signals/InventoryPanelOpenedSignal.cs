/*
 * Empty signal type, dispatched to announce that the inventory panel opened.
 */
namespace BoardKings.GUI.InventoryPanel.Signals
{
    public class InventoryPanelOpenedSignal : strange.extensions.signal.impl.Signal { }
}
