/*
 * Round completion event that sends only its name to Facebook and AppsFlyer.
 */
using Newtonsoft.Json;
using BoardKings.Analytics.Events;

namespace  BoardKings.Analytics.Events
{
	public class BKRoundCompleteEvent : BaseBKNonMixPanelEvent
	{
		public BKRoundCompleteEvent () : base ("Round_Complete")
		{
		
		}
	}


}
