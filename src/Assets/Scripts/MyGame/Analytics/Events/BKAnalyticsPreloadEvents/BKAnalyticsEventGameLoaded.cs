/*
 * Preload event marking that the game finished loading, with the shared fields.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventGameLoaded : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventGameLoaded () : base ("Game_Loaded")
		{
		}
	}
}
