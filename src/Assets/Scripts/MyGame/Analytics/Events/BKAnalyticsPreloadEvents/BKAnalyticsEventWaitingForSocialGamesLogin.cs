/*
 * Preload waiting event for social games login, reported with the shared IsWaiting flag.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventWaitingForSocialGamesLogin : BaseBKPreloadWaitingAnalyticsEvent
	{
		public BKAnalyticsEventWaitingForSocialGamesLogin () : base ("Waiting_For_Social_Games_Login")
		{
		}
	}
}
