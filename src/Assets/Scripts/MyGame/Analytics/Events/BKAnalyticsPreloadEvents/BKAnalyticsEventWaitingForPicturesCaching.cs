/*
 * Preload waiting event for picture caching; IsWaiting comes from the shared waiting base class.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventWaitingForPictureCaching : BaseBKPreloadWaitingAnalyticsEvent
	{
		public BKAnalyticsEventWaitingForPictureCaching () : base ("Waiting_For_Picture_Cache")
		{
		}
	}
}
