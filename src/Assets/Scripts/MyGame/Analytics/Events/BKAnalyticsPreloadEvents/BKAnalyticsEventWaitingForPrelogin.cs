/*
 * Preload waiting event for prelogin data, reported with the shared IsWaiting flag.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventWaitingForPrelogin : BaseBKPreloadWaitingAnalyticsEvent
	{
		public BKAnalyticsEventWaitingForPrelogin () : base ("Waiting_For_Prelogin_Data")
		{
		}
	}
}
