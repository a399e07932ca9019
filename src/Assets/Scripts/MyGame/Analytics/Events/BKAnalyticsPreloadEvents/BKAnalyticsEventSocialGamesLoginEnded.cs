/*
 * Preload event ending the social games login; a false DidSucceed and a RetryAmount of 0 are both
 * omitted from the JSON.
 */
using System.ComponentModel;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventSocialGamesLoginEnded : BaseBKPreloadAnalyticsEvent
	{
		public bool DidSucceed;

		[DefaultValue(0)]
		public int RetryAmount = 0;

		public BKAnalyticsEventSocialGamesLoginEnded () : base ("Social_Games_Login_End")
		{
		}
	}
}
