/*
 * Preload event "Download_Buildings_Start" with a blocking flag, a building count and a look-ahead
 * value, all set by the caller.
 */
namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventDownloadBuildingStart : BaseBKPreloadAnalyticsEvent
    {
        public bool IsBlocking;
        public int BuildingCount;
        public int LookAhead;

        public BKAnalyticsEventDownloadBuildingStart()
            : base("Download_Buildings_Start")
        {
        }
    }
}
