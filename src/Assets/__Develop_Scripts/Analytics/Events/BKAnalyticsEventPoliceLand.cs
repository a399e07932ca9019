using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPoliceLand : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string TotalPoliceEarned;

        public string TriggeredBy;

        public BKAnalyticsEventPoliceLand(string totalPoliceEarned, string triggeredBy) : base("Police_Land")
        {
            TotalPoliceEarned = totalPoliceEarned;
            TriggeredBy = triggeredBy;
        }
    }
}
