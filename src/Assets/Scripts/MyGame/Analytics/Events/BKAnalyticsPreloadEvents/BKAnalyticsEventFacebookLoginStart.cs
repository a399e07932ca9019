/*
 * Preload event marking the start of Facebook login, with only the shared preload fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventFacebookLoginStart : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventFacebookLoginStart () : base ("Facebook_Login_Start")
		{
		}
	}
}
