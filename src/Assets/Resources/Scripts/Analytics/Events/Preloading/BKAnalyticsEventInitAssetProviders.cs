/*
 * Preload event named "Init_Asset_Providers" that has no fields of its own.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventInitAssetProviders : BaseBKPreloadAnalyticsEvent
    {
        public BKAnalyticsEventInitAssetProviders()
            : base("Init_Asset_Providers")
        {
        }
    }
}
