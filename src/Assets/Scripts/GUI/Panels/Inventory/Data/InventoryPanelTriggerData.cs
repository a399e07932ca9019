namespace BoardKings.GUI.InventoryPanel.Data{
    /// <summary>
    /// Panel trigger data class.
    /// Wrapper class for holding panel trigger data.
    /// </summary>
    public class InventoryPanelTriggerData{
        public OpenInventorySourceType Trigger { get; set; }
        public bool ImmediateAnimation { get; set; }
    }
}
