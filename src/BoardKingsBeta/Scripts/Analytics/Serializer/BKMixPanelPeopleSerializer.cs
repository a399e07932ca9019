/*
 * Serializes people-update events for Mixpanel's engage endpoint. To each event's data dictionary
 * it adds the token, the distinct id, a POSIX timestamp and every session-context entry. The
 * dictionary is then turned into JSON, Base64-encoded, and paired with the single or the batch
 * URL. Results go out on OnSendSerializedEvent or, one per event, on OnSendSerializedEventBatch.
 * Only BKAnalyticsPeopleUpdateEvent instances and their subclasses are accepted; any other event
 * throws.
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
	/// http://mixpanel.com/help/reference/http#people-analytics-updates
	/// https://mixpanel.com/help/questions/articles/does-mixpanel-support-user-facing-charts-and-reports
	/// 
	/// People events are for internal use only (for mixpanel visuals).
	/// </summary>
	public class BKMixPanelPeopleSerializer : IAnalyticsSerializer
	{
		#region consts
		private const string API_ENGAGE_URL_FORMAT = "https://api.mixpanel.com/engage/?data={0}";
		private const string API_ENGAGE_URL_FORMAT_BATCH = "https://api.mixpanel.com/engage/";

		private const string EVENT_TIME_KEY = "$time";
		private const string EVENT_TOKEN_KEY = "$token";
		private const string EVENT_DISTINCT_ID_KEY = "$distinct_id";
		#endregion

		/// <summary>
		/// Both values are fixed at construction and stamped into every payload.
		/// </summary>
		private readonly string _token;
		private readonly string _distinctId;

		public event Action<SerializedEventToSend> OnSendSerializedEvent;
		public event Action<SerializedEventToSend> OnSendSerializedEventBatch;

		/// <summary>
		/// Subclasses can set these properties to send single and batch payloads to other URLs. The
		/// value is used as the send URL exactly as stored.
		/// </summary>
		protected string EngageUrlFormat { get; set; } = API_ENGAGE_URL_FORMAT;
		protected string EngageUrlBatchFormat { get; set; } = API_ENGAGE_URL_FORMAT_BATCH;

		public BKMixPanelPeopleSerializer(string token, string distinctId)
		{
			_token = token;
			_distinctId = distinctId;
		}

		public void LogEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext)
		{
			SerializedEventToSend serializedEvent;
			var isValid = ProcessEvent(eventToLog, sessionContext, EngageUrlFormat, out serializedEvent);
			if (isValid)
			{
				OnSendSerializedEvent.SafeInvoke(serializedEvent);
			}
		}

		public void LogEventBatch(List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext)
		{
			foreach (var eventToLog in eventsToLog)
			{
				SerializedEventToSend serializedEvent;
				var isValid = ProcessEvent(eventToLog, sessionContext, EngageUrlBatchFormat, out serializedEvent);
				if (isValid)
				{
					OnSendSerializedEventBatch.SafeInvoke(serializedEvent);
				}
			}
		}

		/// <summary>
		/// Changes the caller's dictionary in place before serializing it.
		/// </summary>
		private string ReformatAsMixPanelEvent(Dictionary<string, object> eventData, IDictionary<string, object> sessionContext)
		{
			ReformatEventData(eventData, sessionContext);
			return JsonUtil.Serialize(eventData);
		}

		protected virtual void ReformatEventData(Dictionary<string, object> eventData, IDictionary<string, object> sessionContext)
		{
			eventData[EVENT_TOKEN_KEY] = _token;
			eventData[EVENT_DISTINCT_ID_KEY] = _distinctId;
			// The timestamp is taken when the event is serialized, not when it was created.
			eventData[EVENT_TIME_KEY] = DateTime.Now.GetPosixTimestamp();

			// Session context is written last, so it overwrites any key set above or carried by
			// the event. For example, a context entry "$distinct_id":"abc" replaces the id given
			// to the constructor.
			foreach (var keyValuePair in sessionContext)
			{
				eventData[keyValuePair.Key] = keyValuePair.Value;
			}
		}

		private bool ProcessEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext,
			string apiUrl, out SerializedEventToSend serializedEvent)
		{
			// The type check throws before the null-data check is reached.
			var bkEvent = ConvertToBkEvent(eventToLog);

			var eventData = bkEvent.GetDataDictionary();
			if (eventData == null)
			{
				serializedEvent = null;
				return false;
			}

			serializedEvent = CreateSerializedEvent(eventData, sessionContext, apiUrl);
			return true;
		}

		private SerializedEventToSend CreateSerializedEvent(Dictionary<string, object> eventData, IDictionary<string, object> sessionContext, string apiUrl)
		{
			// This is still plain JSON at this point; the Base64 encoding is applied when
			// SerializedEvent is set.
			string jsonBase64Data = ReformatAsMixPanelEvent(eventData, sessionContext);
			var serializedEvent = new SerializedEventToSend
			{
				SendToUrl = apiUrl,
				SerializedEvent = jsonBase64Data.EncodeTo64()
			};
			return serializedEvent;
		}

		private BKAnalyticsPeopleUpdateEvent ConvertToBkEvent(AbstractAnalyticsEvent eventToLog)
		{
			// The 'as' cast accepts the type itself and any subclass, and yields null for any
			// other type.
			var mpEvent = eventToLog as BKAnalyticsPeopleUpdateEvent;
			if (mpEvent == null)
			{
				throw new Exception("BKMixPanelPeopleSerializer supports only events of type BaseBKAnalyticsPeopleEvent, got: " + eventToLog.GetType());
			}
			return mpEvent;
		}
	}
}
