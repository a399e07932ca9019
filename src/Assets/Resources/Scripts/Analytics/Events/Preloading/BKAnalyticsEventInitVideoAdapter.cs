/*
 * Preload event "Init_Video_Adapter" with a single DidInitialize flag that the caller sets.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventInitVideoAdapter : BaseBKPreloadAnalyticsEvent
    {
        public bool DidInitialize;

        public BKAnalyticsEventInitVideoAdapter()
            : base("Init_Video_Adapter")
        {
        }
    }
}
