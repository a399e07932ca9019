/*
 * Preload event marking the start of social games login, with the shared fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventStartSocialGamesLogin : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventStartSocialGamesLogin () : base ("Social_Games_Login_Start")
		{
		}
	}
}
