/*
 * Builds the Player_Attribution analytics event, which passes a single attribution string through
 * unchanged as a read-only property.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventPlayerAttribution : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventPlayerAttribution(string attributionData) : base("Player_Attribution")
        {
            AttributionData = attributionData;
        }

        public string AttributionData { get; private set; }
    }
}
