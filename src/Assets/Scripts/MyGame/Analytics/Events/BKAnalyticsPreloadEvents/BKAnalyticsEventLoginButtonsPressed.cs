/*
 * Preload event for pressing a login button; the session type enum is stored by name so the JSON
 * carries text.
 */
using BoardKings.Analytics.Events;
using BoardKings.Game;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventLoginButtonsPressed : BaseBKPreloadAnalyticsEvent
	{
		public string SessionType;

		public BKAnalyticsEventLoginButtonsPressed (BKSessionType sessionType) : base ("Login_Buttons_Pressed")
		{
			SessionType = sessionType.ToString();
		}
	}
}
