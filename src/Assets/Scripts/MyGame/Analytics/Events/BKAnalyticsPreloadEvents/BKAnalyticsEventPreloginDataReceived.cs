/*
 * Preload event recording whether prelogin data arrived; a false IsReceived is omitted from the
 * JSON.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventPreloginDataReceived : BaseBKPreloadAnalyticsEvent
	{
		public bool IsReceived;

		public BKAnalyticsEventPreloginDataReceived () : base ("Prelogin_Data_Received")
		{
		}
	}
}
