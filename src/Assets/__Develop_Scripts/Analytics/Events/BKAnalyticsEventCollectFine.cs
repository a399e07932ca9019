/*
 * Builds the Collect_Fine event with the number of keys collected as its amount.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventCollectFine : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public long Amount;

        public BKAnalyticsEventCollectFine(long keysCollected) : base("Collect_Fine")
        {
            Amount = keysCollected;
        }
    }
}
