using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
	/// <summary>
	/// Serializes the Appsflyer representation of BK events (events without one are not sent); the sender hands them to the SDK.
	/// </summary>
	public class BKAppsFlyerAnalyticsSerializer : BKBaseAnalyticsSerializer<BaseBKAnalyticsEvent>
	{
		protected override string AnalyticsEventUrl { get { return null; } }
		protected override string AnalyticsBatchEventsUrl { get { return null; } }
		protected override AnalyticType TargetAnalyticType { get { return AnalyticType.Appsflyer; } }

		protected override SerializedEventToSend CreateSerializedEvent(
			Dictionary<string, object> eventData,
			IDictionary<string, object> sessionContext,
			string apiUrl)
		{
			return new SerializedEventToSend
			{
				SendToUrl = apiUrl,
				SerializedEvent = JsonUtil.Serialize(eventData)
			};
		}
	}
}
