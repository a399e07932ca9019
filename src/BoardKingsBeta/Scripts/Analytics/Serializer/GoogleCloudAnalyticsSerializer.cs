/*
 * Google Cloud variant of the base serializer. One target URL serves both single and batch sends,
 * and the event dictionary is built for AnalyticType.GoogleCloud. Each payload is the event's
 * fields plus an auth token and a game id, serialized to plain JSON.
 */
using System.Collections.Generic;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Utils;

namespace BoardKings.Analytics.Serializer
{
	public class GoogleCloudAnalyticsSerializer : BKBaseAnalyticsSerializer<BaseBKAnalyticsEvent>
	{
		private const string AUTHENTICATION_PROPERTY_KEY = "Auth";
		private const string GAME_ID_PROPERTY_KEY = "GameId";

		private readonly string _targetUrl;
		private readonly string _gameId;
		private readonly string _token;

		protected override string AnalyticsEventUrl { get { return _targetUrl; } }
		protected override string AnalyticsBatchEventsUrl { get { return _targetUrl; } }
		protected override AnalyticType TargetAnalyticType { get { return AnalyticType.GoogleCloud; } }

		public GoogleCloudAnalyticsSerializer(string targetUrl, string gameId, string token)
		{
			_targetUrl = targetUrl;
			_gameId = gameId;
			_token = token;
		}

		protected override SerializedEventToSend CreateSerializedEvent(
			Dictionary<string, object> eventData,
			IDictionary<string, object> sessionContext , 
			string apiUrl)
		{
			// Written into the caller's dictionary, replacing any event field named Auth or
			// GameId. The session context is not used by this serializer.
			eventData[AUTHENTICATION_PROPERTY_KEY] = _token;
			eventData[GAME_ID_PROPERTY_KEY] = _gameId;
			var serializedEvent = new SerializedEventToSend
			{
				SendToUrl = apiUrl,
				SerializedEvent = JsonUtil.Serialize(eventData)
			};
			return serializedEvent;
		}
	}
}
