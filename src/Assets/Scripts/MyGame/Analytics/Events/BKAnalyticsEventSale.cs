/*
 * Sale event whose every service representation is null. Facebook and AppsFlyer use the base
 * nulls, and the null MixPanel result also empties the Google Cloud path.
 */
using BoardKings.Analytics.Events;
using System.Collections.Generic;

namespace  BoardKings.Analytics.Events
{
	public class BKAnalyticsSaleEvent : BaseBKAnalyticsEvent
	{
		public BKAnalyticsSaleEvent () : base ("Sale")
		{
		}

		public override Dictionary<string,object> FacebookDictionaryRepresentation ()
		{
			return base.FacebookDictionaryRepresentation ();
		}

		public override Dictionary<string,object> AppsFlyerDictionaryRepresentation ()
		{
			return base.AppsFlyerDictionaryRepresentation ();
		}

		public override Dictionary<string,object> MixPanelDictionaryRepresentation ()
		{
			return null;
		}

	}
}
