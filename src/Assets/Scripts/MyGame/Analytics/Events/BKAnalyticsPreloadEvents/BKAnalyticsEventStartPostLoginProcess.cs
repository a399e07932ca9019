/*
 * Preload event marking the start of the post-login process, with the shared fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventStartPostLoginProcess : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventStartPostLoginProcess () : base ("Start_Post_Login_Process")
		{
		}
	}
}
