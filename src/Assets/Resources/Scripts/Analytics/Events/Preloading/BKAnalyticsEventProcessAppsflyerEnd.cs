/*
 * Field-less preload event marking the end of the step its name identifies; it pairs with the
 * matching start event.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventProcessAppsflyerEnd : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventProcessAppsflyerEnd()
            : base("Process_Appsflyer_End")
        {
        }
    }
}
