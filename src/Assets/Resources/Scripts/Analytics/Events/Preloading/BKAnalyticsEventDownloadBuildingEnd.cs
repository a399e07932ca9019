/*
 * Preload event "Download_Buildings_End" that records success and an optional failure reason,
 * which defaults to null.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventDownloadBuildingEnd : BaseBKPreloadAnalyticsEvent
    {
        public bool DidSucceed;
        [DefaultValue(null)] public string FailReason;

        public BKAnalyticsEventDownloadBuildingEnd()
            : base("Download_Buildings_End")
        {
        }
    }
}
