/*
 * Preload event named "No_Connection" that has no fields of its own.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventNoConnection : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventNoConnection()
            : base("No_Connection")
        {
        }
    }
}
