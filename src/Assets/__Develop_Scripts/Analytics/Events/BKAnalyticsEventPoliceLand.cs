/*
 * Builds the Police_Land event; the police count arrives as a string and is stored unchanged, with
 * null as its default.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceLand : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TotalPoliceEarned;

        public string TriggeredBy;

        public BKAnalyticsEventPoliceLand(string copsSummoned, string triggeredBy) : base("Police_Land")
        {
            TotalPoliceEarned = copsSummoned;
            TriggeredBy = triggeredBy;
        }
    }
}
