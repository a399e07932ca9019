/*
 * Turns analytics events into Mixpanel HTTP payloads and hands them out through events rather than
 * sending them. Each event is flattened to a dictionary by a JSON round trip, then shaped by type:
 * player-transaction and player-data events become engage profile updates, everything else becomes
 * a track event carrying session context. The JSON is reported, logged, encoded with EncodeTo64
 * and paired with its target URL before OnSendSerializedEvent or OnSendSerializedEventBatch fires.
 * SetSettings must run first, since every payload embeds the stored distinct id and token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MideRel.Extensions;
using MideRel.Logs;


namespace MideRel.Analytics
{
	public class MixPanelAnalyticsSerializer : IAnalyticsSerializer 
	{
		public event Action<SerializedEventToSend> OnSendSerializedEvent;
		public event Action<SerializedEventToSend> OnSendSerializedEventBatch;
		public Action<string> OnEventJsonCreated{ get; set; }

		private const string API_TRACK_URL_FORMAT = "https://api.mixpanel.com/track/?data={0}&ip=1"; //https://mixpanel.com/help/reference/http#tracking-events
		private const string API_ENGAGE_URL_FORMAT = "https://api.mixpanel.com/engage/?data={0}"; // https://mixpanel.com/help/reference/http#profile-updates
		private const string API_TRACK_URL_FORMAT_BATCH = "https://api.mixpanel.com/track/"; //https://mixpanel.com/help/reference/http#tracking-events
		private const string API_ENGAGE_URL_FORMAT_BATCH = "https://api.mixpanel.com/engage/";

		/// <summary>
		/// Both stay null until SetSettings runs, and payloads built before then carry null for
		/// them.
		/// </summary>
		private string _distinctId;
		private string _token;

		public void SetSettings ( string distinctId, string token )
		{
			_distinctId = distinctId;
			_token = token;
		}

		/// <summary>
		/// Sorts the events into one engage list and one track list by the same type rules as
		/// LogEvent. It then raises one batch event per non-empty list, with the whole list
		/// serialized as a JSON array and sent to the batch URL; an empty input raises nothing.
		/// </summary>
		public void LogEventBatch ( List<AbstractAnalyticsEvent> eventsToLog, IDictionary<string, object> sessionContext )
		{
			Dictionary<string, List<Dictionary<string, object>>> batchUrlEvents = new Dictionary <string, List<Dictionary<string, object>>>
			{
				{API_ENGAGE_URL_FORMAT_BATCH, new List <Dictionary <string, object> >()},
				{API_TRACK_URL_FORMAT_BATCH, new List <Dictionary <string, object> >()},
			};
			foreach (var analyticsEvent in eventsToLog)
			{
				if (analyticsEvent is MixpanelPlayerTransactionEvent)
				{
					var transaciton = ParseTransactionEvent ( analyticsEvent as MixpanelPlayerTransactionEvent );
					batchUrlEvents[API_ENGAGE_URL_FORMAT_BATCH].Add( transaciton );
				} 
				else if( analyticsEvent is MixpanelPlayerDataEvent )
				{
					var playerEvent = ParsePlayerEvent ( analyticsEvent as MixpanelPlayerDataEvent );
					batchUrlEvents[API_ENGAGE_URL_FORMAT_BATCH].Add( playerEvent );
				}
				else
				{
					Dictionary<string, object> gameEvent = ParseGameEvent (analyticsEvent, sessionContext );
					batchUrlEvents[API_TRACK_URL_FORMAT_BATCH].Add( gameEvent );
				}
			}

			foreach (var batchUrlTuple in batchUrlEvents)
			{
				if (batchUrlTuple.Value.Count > 0)
				{
					var serlizedEvents = JsonConvert.SerializeObject(batchUrlTuple.Value);
					SerializedEventToSend dataToSend = EncodeEventToSend(batchUrlTuple.Key, serlizedEvents );
					OnSendSerializedEventBatch.SafeInvoke( dataToSend );
				}
			}
		}

		/// <summary>
		/// Builds one payload and raises OnSendSerializedEvent once; the chosen URL is a format
		/// string whose {0} is not filled here and is passed on unchanged.
		/// </summary>
		public void LogEvent ( AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext)
		{
			Dictionary<string, object> eventDictionary;
			string url = string.Empty;
			if ( eventToLog is MixpanelPlayerTransactionEvent )
			{
				eventDictionary = ParseTransactionEvent ( eventToLog as MixpanelPlayerTransactionEvent);
				url = API_ENGAGE_URL_FORMAT;
			} 
			else if( eventToLog is MixpanelPlayerDataEvent )
			{
				eventDictionary = ParsePlayerEvent ( eventToLog as MixpanelPlayerDataEvent );
				url = API_ENGAGE_URL_FORMAT;
			}
			else
			{
				eventDictionary = ParseGameEvent (eventToLog, sessionContext);
				url = API_TRACK_URL_FORMAT;
			}

			string serializedEvent = JsonConvert.SerializeObject (eventDictionary);
			SerializedEventToSend dataToSend = EncodeEventToSend (url, serializedEvent);
			OnSendSerializedEvent.SafeInvoke (dataToSend);
		}

		/// <summary>
		/// Builds a profile update. The event's fields, minus EventName and EngageOption, go under
		/// a key made of "$" plus the EngageOption text, beside $token, $distinct_id and $time.
		/// </summary>
		private Dictionary<string, object> ParsePlayerEvent ( MixpanelPlayerDataEvent eventToLog )
		{
			var eventDictionary = ConvertToDictionary( eventToLog );
			eventDictionary.Remove ("EventName");

			string action = eventDictionary ["EngageOption"].ToString();
			eventDictionary.Remove ("EngageOption");

			// Keys are copied to a list first because the loop adds and removes entries, which
			// would break enumeration of the live key collection.
			var keys = eventDictionary.Keys.ToList ();
			foreach (var key in keys) 
			{
				// Any key containing one of these fragments gets a "$" prefix; for example, email
				// becomes $email and created becomes $created.
				if (key.Contains ("first_name") || key.Contains ("last_name") || key.Contains ("name") || key.Contains("created")||
					 key.Contains ("email") || key.Contains ("phone")) 
				{
					eventDictionary ["$" + key] = eventDictionary [key];
					eventDictionary.Remove (key);
				}
			}

			var actionDictionary = new Dictionary<string, object> { {string.Format("${0}", action), eventDictionary} };
			actionDictionary ["$token"] = _token;
			actionDictionary ["$distinct_id"] = _distinctId;

			// eventDictionary is already nested in actionDictionary by reference, so removing
			// EventTime here still drops it from the payload; the time is sent once, as the
			// top-level $time string.
			eventDictionary.Remove ("EventTime");
			string eventTime = eventToLog.EventTime.ToString ("yyyy-MM-ddTHH:mm:ss");
			actionDictionary.Add("$time", eventTime);
			return actionDictionary;
		}

		/// <summary>
		/// Wraps the transaction fields in a "$transactions" entry under "$append" (the enum name
		/// with a "$" prefix). In those fields price is re-keyed as $amount and the time becomes a
		/// second-precision string.
		/// </summary>
		private Dictionary<string, object> ParseTransactionEvent ( MixpanelPlayerTransactionEvent eventToLog)
		{
			var eventDictionary = ConvertToDictionary( eventToLog );
			eventDictionary.Remove("EngageOption");
			eventDictionary.Remove("price");
			eventDictionary.Remove("EventName");
			eventDictionary.Remove("EventTime");//No EventTime for mixpanel
			//Especial Mixpanel treatment:
			eventDictionary.Add("$amount",eventToLog.price);
			string eventTime = eventToLog.EventTime.ToString("yyyy-MM-ddTHH:mm:ss");
			eventDictionary.Add("$time",eventTime);

			var transactionDictionary = new Dictionary <string, object>();
			transactionDictionary.Add("$transactions", eventDictionary);

			return new Dictionary<string, object>
			{
				{"$distinct_id", _distinctId},
				{"$token", _token},
				{string.Format("${0}", MixpanelPlayerDataEvent.PlayerDataActionType.append), transactionDictionary},
			};
		}

		/// <summary>
		/// Builds a track payload shaped as {event, properties}. Properties start with distinct_id
		/// and token, then take the session context, then the event's own fields, each later source
		/// overwriting earlier keys, so an event field beats a context entry of the same name.
		/// </summary>
		private Dictionary<string, object> ParseGameEvent ( AbstractAnalyticsEvent eventToLog, IDictionary<string, object> sessionContext )
		{
			var eventDictionary = new Dictionary <string, object>();
			eventDictionary.Add("distinct_id", _distinctId );
			eventDictionary.Add("token", _token );
			
			if ( sessionContext != null )
			{
				foreach (var kvp in sessionContext)
				{
					eventDictionary[kvp.Key] = kvp.Value;		
				}
			}

			var eventValue = ConvertToDictionary( eventToLog );
			foreach (var kvp in eventValue)
			{
				eventDictionary[kvp.Key] = kvp.Value;
			}

			var eventName = eventDictionary["EventName"];
			eventDictionary.Remove("EventName");

			// The cast relies on Json.NET reading the serialized EventTime back as a DateTime
			// during ConvertToDictionary; it is swapped for a "time" entry from GetPosixTimestamp.
			DateTime eventTime = (DateTime) eventDictionary["EventTime"];
			eventDictionary.Remove("EventTime");
			eventDictionary.Add("time", eventTime.GetPosixTimestamp());

			var eventJson = new Dictionary <string, object>
			{
				{"event", eventName},
				{"properties", eventDictionary}
			};
			return eventJson;
		}


		private SerializedEventToSend EncodeEventToSend (string url, string eventToSend )
		{
			OnEventJsonCreated.SafeInvoke( eventToSend );
			JellyLogger.Log("Json Serialized: " + eventToSend, LogLevelType.Trace);

			SerializedEventToSend serializedEvent = new SerializedEventToSend
			{
				SendToUrl = url,
				SerializedEvent = eventToSend.EncodeTo64()
			};
			return serializedEvent;
		}

		/// <summary>
		/// Serializing and then deserializing yields a dictionary keyed by the object's JSON member
		/// names, which is why the parsers can look up EventName, EventTime and EngageOption by
		/// string.
		/// </summary>
		private Dictionary<string, object> ConvertToDictionary ( object objToConvert )
		{
			var json = JsonConvert.SerializeObject (objToConvert);
			var dictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
			dictionary.FloatsToDoubles ();

			return dictionary;
		}

		private enum ApiType
		{
			Track,
			Engage,
		}
	}
}
