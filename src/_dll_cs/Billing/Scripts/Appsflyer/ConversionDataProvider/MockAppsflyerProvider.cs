/*
 * Offline provider that never touches the SDK. Conversion requests are answered at once with one
 * of two canned JSON replies chosen at random, ids are made locally, and tracking calls are only
 * logged. Register and Unregister do nothing because no SDK callbacks are involved.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using MideRel.Extensions;
using MideRel.Logs;


namespace MideRel.Appsflyer.ConversionDataProvider
{
	public class MockAppsflyerProvider : IAppsFlyerProvider
	{
		/// <summary>
		/// Holds the two response constants; an entry added here becomes a candidate for
		/// GetRandomResponse.
		/// </summary>
		private readonly string[] _availableResponses = { APPSFLYER_FULL_REFERRAL_EXAMPLE, ORGANIC_APPSFLYER_RESPONSE };

		private const string FAKE_APPSFLYER_ID_PREFIX = "FakeAppsFlyerId:";

		private const string LOGGER_PREFIX = "MockAppsflyerDataProvider";

		private const string APPSFLYER_FULL_REFERRAL_EXAMPLE = "{\"af_message\":\"kakapipi\", \"af_tranid\":\"com.example.samplegame_00000000-0000-0000-0000-000000000001\",\"media_source\":\"samplenetwork_int\",\"campaign\":\"android_us\",\"clickid\":\"u-00000000-0000-0000-0000-000000000002_500_0.433253001457397822_362\",\"advertising_id\":\"00000000-0000-0000-0000-000000000003\",\"app-id\":\"com.example.samplegame\",\"install_time\":\"2016-03-07 07:45:36\",\"af_status\":\"Non-organic\"}";

		private const string ORGANIC_APPSFLYER_RESPONSE = "{\"af_message\":\"organic install\",\"af_status\":\"Organic\"}";

		public event Action<AppsflyerConversionData> ResponseReceived;
		
		public void Register(AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks)
		{
		}
		
		public void Unregister(AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks)
		{
		}

		public string GetAppsFlyerId()
		{
			// Each call appends a new GUID to the prefix, so repeated calls give different ids.
			return FAKE_APPSFLYER_ID_PREFIX + Guid.NewGuid();
		}

		public void RequestConversionData()
		{
			var response = new AppsflyerConversionData() { RawConversionData = GetRandomResponse() };
			// Raised synchronously inside the request, so subscribers must attach before calling;
			// Error stays null, so IsError is false.
			ResponseReceived.SafeInvoke(response);
		}
		
		public void TrackRichEvent(string eventName, Dictionary<string, string> eventData)
		{
			string mockMessage = LOGGER_PREFIX + " Would have sent appsflyer rich event: " + eventName;
			if (eventData != null)
			{
				foreach (var item in eventData)
				{
					// Each key and value pair goes on its own tab-indented line after the event
					// name.
					mockMessage += string.Format("\n\t{0}: {1}", item.Key, item.Value);
				}
			}
			JellyLogger.Log(mockMessage, LogLevelType.Log);
		}

		public void TrackEvent(string eventName, string eventValue)
		{
			string messageTemplate = LOGGER_PREFIX + " Would have sent appsflyer event: {0}, value: {1}";
			string message = string.Format(messageTemplate, eventName, eventValue);
			JellyLogger.Log(message, LogLevelType.Log);
		}

		private string GetRandomResponse()
		{
			// Unity's integer Random.Range excludes the upper bound, so with two entries the index
			// is 0 or 1 and is always valid.
			var responseIndex = UnityEngine.Random.Range(0, _availableResponses.Length);
			return _availableResponses[ responseIndex ];
		}
	}
}
