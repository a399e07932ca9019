/*
 * Preload event "Smart_Preload_Assets" that records whether preloading was skipped, plus a
 * nullable preload count that defaults to null.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.Preloading
{
    public class BKAnalyticsEventSmartLoadAssets : BaseBKPreloadAnalyticsEvent
    {
        public bool IsSkipped;
        [DefaultValue(null)] public int? PreloadCount;

        public BKAnalyticsEventSmartLoadAssets()
            : base("Smart_Preload_Assets")
        {
        }
    }
}
