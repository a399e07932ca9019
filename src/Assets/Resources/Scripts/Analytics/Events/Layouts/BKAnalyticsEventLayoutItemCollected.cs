/*
 * Session event "Bricks_Collect" that records an amount and a TriggeredBy label, which is "Single"
 * when ownBoard is true and "Mingle" otherwise.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutItemCollected : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutItemCollected(bool ownBoard, int amount)
            : base("Bricks_Collect")
        {
            TriggeredBy = ownBoard ? "Single" : "Mingle";
            Amount = amount;
        }

        public string TriggeredBy { get; set; }

        public int Amount { get; set; }
    }
}
