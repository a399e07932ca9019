/*
 * Preload event for the end of login; a false DidSucceed is omitted from the JSON.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventLoginEnd : BaseBKPreloadAnalyticsEvent
	{
		public bool DidSucceed;

		public BKAnalyticsEventLoginEnd () : base ("Login_End")
		{
		}
	}
}
