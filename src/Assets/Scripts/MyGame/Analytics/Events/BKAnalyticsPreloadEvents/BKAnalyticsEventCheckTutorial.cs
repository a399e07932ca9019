/*
 * Preload event recording whether the tutorial will start; a false value is omitted from the JSON.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventCheckTutorial : BaseBKPreloadAnalyticsEvent
	{
		public bool TutorialWillStart;

		public BKAnalyticsEventCheckTutorial () : base ("Check_Tutorial")
		{
		}
	}
}
