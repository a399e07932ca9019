/*
 * Analytics sender that writes each event to the log instead of sending it to a service, prefixed
 * with the analytic name given at construction. Single and batched submissions are logged the same
 * way.
 */
using System;
using MideRel.Analytics;
using MideRel.Logs;

namespace BoardKings.Analytics
{
	public class LogAnalyticsSender : IAnalyticsSender
	{
		private const string ANALYTICS_MESSAGE_FORMAT = "{0} Event Sent {1}";
		private readonly string _analyticName;

		public event Action<string> ServerResponse;

		public LogAnalyticsSender(string analyticName)
		{
			_analyticName = analyticName;
		}

		public void SubmitSingleEvent(SerializedEventToSend eventToSend)
		{
			LogAnalyticsEvent(eventToSend);
		}

		public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
		{
			LogAnalyticsEvent(eventToSend);
		}

		private void LogAnalyticsEvent(SerializedEventToSend eventToSend)
		{
			// Example: the name "MixPanel" gives "MixPanel Event Sent " followed by the serialized
			// event.
			string analyticMessage = string.Format(ANALYTICS_MESSAGE_FORMAT, _analyticName, eventToSend.SerializedEvent);
			JellyLogger.Log(analyticMessage,LogLevelType.Log);
		}
	}
}
