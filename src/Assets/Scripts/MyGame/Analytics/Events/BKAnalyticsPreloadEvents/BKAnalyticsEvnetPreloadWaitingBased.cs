/*
 * Base for preload events that report a wait; a false IsWaiting is omitted from the JSON.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public abstract class BaseBKPreloadWaitingAnalyticsEvent : BaseBKPreloadAnalyticsEvent
	{
		public bool IsWaiting;

		protected BaseBKPreloadWaitingAnalyticsEvent (string eventName) : base (eventName)
		{
		}
	}
}
