/*
 * Base for serializers that turn game analytics events into payloads. For each event, LogEvent and
 * LogEventBatch get a dictionary from the event, let the subclass build the payload for the single
 * or the batch URL, and raise the matching event with the result. Subclasses supply both URLs, the
 * analytic type used for the dictionary conversion, and CreateSerializedEvent. An event whose
 * dictionary comes back null is skipped, and an event whose type does not derive from T throws.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Extensions;

namespace BoardKings.Analytics.Serializer
{
	public abstract class BKBaseAnalyticsSerializer<T> : IAnalyticsSerializer where T : BaseBKAnalyticsEvent
	{
		private const string UNSUPPORTED_EVENT_ERROR = "{0} supports only events of type BaseBKAnalyticsEvent";

		public event Action<SerializedEventToSend> OnSendSerializedEvent;
		public event Action<SerializedEventToSend> OnSendSerializedEventBatch;

		protected abstract string AnalyticsEventUrl { get; }
		protected abstract string AnalyticsBatchEventsUrl { get; }
		protected abstract AnalyticType TargetAnalyticType { get; }
		protected abstract SerializedEventToSend CreateSerializedEvent(
			Dictionary<string, object> eventData,
			IDictionary<string, object> sessionContext,
			string apiUrl);

		protected BKBaseAnalyticsSerializer()
		{
		}

		public void LogEvent(AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext)
		{
			SerializedEventToSend serializedEvent;
			var isValid = ProcessEvent(eventToLog, sessionContext, AnalyticsEventUrl, out serializedEvent);
			if (isValid)
			{
				OnSendSerializedEvent.SafeInvoke(serializedEvent);
			}
		}

		/// <summary>
		/// Every batch item is raised on its own on OnSendSerializedEventBatch rather than being
		/// combined. A null-dictionary item is skipped and the loop goes on, but a type mismatch
		/// throws and ends the loop.
		/// </summary>
		public void LogEventBatch(List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext)
		{
			foreach (var eventToLog in eventsToLog)
			{
				SerializedEventToSend serializedEvent;
				var isValid = ProcessEvent(eventToLog, sessionContext, AnalyticsBatchEventsUrl, out serializedEvent);
				if (isValid)
				{
					OnSendSerializedEventBatch.SafeInvoke(serializedEvent);
				}
			}
		}

		private bool ProcessEvent(AbstractAnalyticsEvent eventToLog , IDictionary<string, object> sessionContext,
			string apiUrl, out SerializedEventToSend serializedEvent)
		{
			var eventData = GetDictionaryRepresentation(eventToLog);
			if (eventData == null)
			{
				serializedEvent = null;
				return false;
			}

			serializedEvent = CreateSerializedEvent(eventData, sessionContext, apiUrl);
			return true;
		}

		/// <summary>
		/// Virtual so that subclasses can change how the dictionary is built. A null return makes
		/// ProcessEvent skip the event.
		/// </summary>
		protected virtual Dictionary<string, object> GetDictionaryRepresentation(AbstractAnalyticsEvent eventToLog)
		{
			var bkEvent = ConvertToBkEvent(eventToLog);
			return bkEvent.DictionaryRepresentation(TargetAnalyticType);
		}

		private T ConvertToBkEvent(AbstractAnalyticsEvent eventToLog)
		{
			// IsSubclassOf is strict, so an instance whose runtime type is exactly T throws here.
			// Only types derived from T pass.
			if (!eventToLog.GetType().IsSubclassOf(typeof(T)))
			{
				throw new Exception(string.Format(UNSUPPORTED_EVENT_ERROR, GetType().Name));
			}
			// Casting through object compiles however T relates to AbstractAnalyticsEvent.
			return (T)(object)eventToLog;
		}
	}
}
