/*
 * Builds the Inventory_Open event, naming the source that opened the inventory panel by its enum
 * name.
 */
using BoardKings.GUI.InventoryPanel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInventoryOpen : BaseBKAnalyticsSessionEvent
    {
        public string TriggeredBy;

        public BKAnalyticsEventInventoryOpen(OpenInventorySourceType triggeredBy) : base("Inventory_Open")
        {
            TriggeredBy = triggeredBy.ToString();
        }
    }
}
