/*
 * Preload event reporting that the application ended, with the shared preload fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventApplicationEnd : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventApplicationEnd () : base ("Application_End")
		{
		}
	}
}
