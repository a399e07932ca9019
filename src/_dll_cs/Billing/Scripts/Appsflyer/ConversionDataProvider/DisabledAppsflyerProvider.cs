/*
 * No-op provider used when AppsFlyer is turned off: every call does nothing, GetAppsFlyerId
 * returns null and ResponseReceived is never raised, so code waiting on conversion data gets no
 * reply.
 */
using System;
using System.Collections.Generic;


namespace MideRel.Appsflyer.ConversionDataProvider
{
	public class DisabledAppsflyerProvider : IAppsFlyerProvider
	{
		public event Action<AppsflyerConversionData> ResponseReceived;

		public void Register(AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks)
		{
		}

		public void Unregister(AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks)
		{
		}

		public string GetAppsFlyerId()
		{
			return null;
		}

		public void RequestConversionData()
		{
		}

		public void TrackRichEvent(string eventName, Dictionary<string, string> eventData)
		{
		}

		public void TrackEvent(string eventName, string eventValue)
		{
		}
	}
}
