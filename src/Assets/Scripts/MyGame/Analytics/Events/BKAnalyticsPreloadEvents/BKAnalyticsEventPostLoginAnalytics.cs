/*
 * Preload event marking that post-login analytics are being sent, with the shared fields.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventPostLoginAnalytics : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventPostLoginAnalytics () : base ("Sending_Post_Login_Analytics")
		{
		}
	}
}
