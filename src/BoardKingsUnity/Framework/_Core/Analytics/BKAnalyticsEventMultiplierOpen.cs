/*
 * Defines the Multipliers_Menu_Open event, which carries no data beyond its name.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventMultiplierOpen : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventMultiplierOpen() : base("Multipliers_Menu_Open")
        {
        }
    }
}
