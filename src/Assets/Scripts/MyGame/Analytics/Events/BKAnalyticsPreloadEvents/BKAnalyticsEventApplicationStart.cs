/*
 * Preload event reporting application start, with the shared preload fields and timestamps.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventApplicationStart : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventApplicationStart () : base ("Application_Start")
		{
		}
	}
}
