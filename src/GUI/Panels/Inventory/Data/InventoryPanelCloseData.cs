/*
 * Holds two flags describing how the inventory panel is being closed.
 */
namespace BoardKings.GUI.InventoryPanel.Data {
    public class InventoryPanelCloseData {
        public bool UserInitiatedHide { get; set; }
        public bool ImmediateAnimation { get; set; }
    }
}
