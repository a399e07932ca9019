/*
 * Avatar change event that sends only its name to Facebook and AppsFlyer.
 */
using Newtonsoft.Json;
using BoardKings.Analytics.Events;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsAvatarChangeEvent : BaseBKNonMixPanelEvent
	{
		public BKAnalyticsAvatarChangeEvent () : base ("AvatarChange")
		{
		}

	}
}
