/*
 * Preload event ending Facebook login; a false DidSucceed and a null FacebookFailReason are both
 * left out of the JSON.
 */
using BoardKings.Analytics.Events;
using System.ComponentModel;

namespace  BoardKings.Analytics.Events.Preloading
{
	public class BKAnalyticsEventFacebookLoginEnd : BaseBKPreloadAnalyticsEvent
	{
		public bool DidSucceed;

		[DefaultValue(null)]
		public string FacebookFailReason;

		public BKAnalyticsEventFacebookLoginEnd () : base ("Facebook_Login_End")
		{
		}
	}
}
