/*
 * Builds the Inventory_Close event, naming the source that opened the inventory panel by its enum
 * name.
 */
using BoardKings.GUI.InventoryPanel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInventoryClose : BaseBKAnalyticsSessionEvent
    {
        public string TriggeredBy;

        public BKAnalyticsEventInventoryClose(OpenInventorySourceType triggeredBy) : base("Inventory_Close")
        {
            TriggeredBy = triggeredBy.ToString();
        }
    }
}
