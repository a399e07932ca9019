/*
 * Builds the request body that Mixpanel's track endpoint takes from a BK event's dictionary.
 * CreateSerializedEvent takes out the event name and time. It writes a posix "time", plus the
 * distinct_id and token that SetSettings stored, then copies the session context over the top.
 * EncodeEvent wraps the result as event plus properties, and the wrapper is serialized to JSON and
 * base64-encoded. SetSettings has to run before any event is serialized; until then distinct_id
 * and token go out as null. The caller's dictionary is changed in place.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Extensions;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
	/// <summary>
	/// Serializes BK events as Mixpanel track events (http://mixpanel.com/help/reference/http#tracking-events).
	/// </summary>
	public class BKMixPanelAnalyticsSerializer : BKBaseAnalyticsSerializer<BaseBKAnalyticsEvent>
	{
		/// <summary>
		/// The single-event URL carries the payload in its {0} slot; the batch URL has no slot.
		/// </summary>
		private const string API_TRACK_URL_FORMAT = "https://api.mixpanel.com/track/?data={0}&ip=1";
		private const string API_TRACK_URL_FORMAT_BATCH = "https://api.mixpanel.com/track/";

		private const string EVENT_NAME_KEY = "EventName";
		private const string EVENT_TIME_KEY = "EventTime";

		private string _distinctId;
		private string _token;

		protected override string AnalyticsEventUrl { get { return API_TRACK_URL_FORMAT; } }
		protected override string AnalyticsBatchEventsUrl { get { return API_TRACK_URL_FORMAT_BATCH; } }
		protected override AnalyticType TargetAnalyticType { get { return AnalyticType.MixPanel; } }

		public BKMixPanelAnalyticsSerializer()
		{
		}

		public void SetSettings(string distinctId, string token)
		{
			_distinctId = distinctId;
			_token = token;
		}

		protected override SerializedEventToSend CreateSerializedEvent(
			Dictionary<string, object> eventData,
			IDictionary<string, object> sessionContext,
			string apiUrl)
		{
			// The Dictionary indexer throws KeyNotFoundException when an event has no EventName
			// entry. The name is then removed so it is not sent twice inside properties.
			object eventName = eventData[EVENT_NAME_KEY];
			eventData.Remove(EVENT_NAME_KEY);

			object eventTime;
			eventData.TryGetValue(EVENT_TIME_KEY, out eventTime);
			eventData.Remove(EVENT_TIME_KEY);
			// A missing EventTime, or one that is not a DateTime, falls back to DateTime.Now at
			// the moment of serializing.
			eventData["time"] = (eventTime is DateTime ? (DateTime)eventTime : DateTime.Now).GetPosixTimestamp();
			eventData["distinct_id"] = _distinctId;
			eventData["token"] = _token;

			// Session keys overwrite event keys of the same name, including time, distinct_id and
			// token if the context holds them.
			foreach (var keyValuePair in sessionContext)
			{
				eventData[keyValuePair.Key] = keyValuePair.Value;
			}

			return new SerializedEventToSend
			{
				SendToUrl = apiUrl,
				SerializedEvent = JsonUtil.Serialize(EncodeEvent(eventName, eventData)).EncodeTo64()
			};
		}

		/// <summary>
		/// Virtual, so a subclass can change the envelope around the properties.
		/// </summary>
		protected virtual Dictionary<string, object> EncodeEvent(object eventName, Dictionary<string, object> eventData)
		{
			return new Dictionary<string, object>
			{
				{"event", eventName},
				{"properties", eventData}
			};
		}
	}
}
