/*
 * Preload event marking the AppsFlyer processing step, with only the shared preload fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventProcessAppsflyer : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventProcessAppsflyer () : base ("Process_Appsflyer")
		{
		}
	}
}
