/*
 * Preload event marking the start of login, with the shared preload fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventLoginStart : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventLoginStart () : base ("Login_Start")
		{
		}
	}
}
