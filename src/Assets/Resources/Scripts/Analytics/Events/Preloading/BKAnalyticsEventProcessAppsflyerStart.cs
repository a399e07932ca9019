/*
 * Field-less preload event marking the start of the step its name identifies; it pairs with the
 * matching end event.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventProcessAppsflyerStart : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventProcessAppsflyerStart()
            : base("Process_Appsflyer_Start")
        {
        }
    }
}
