/*
 * Preload event for the push notifications state; it adds no fields of its own.
 */
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventPushNotificationsState : BaseBKPreloadAnalyticsEvent
	{
		public BKAnalyticsEventPushNotificationsState () : base ("Push_Notifications_State")
		{
		}
	}
}
