/*
 * Sends serialized analytics events to AppsFlyer through the injected manager. Each submission
 * parses the event JSON into a string dictionary and takes out the EventName entry. If a
 * SimpleEventValue entry exists it tracks a simple event; otherwise it tracks a rich event with
 * every remaining entry, and then it logs what was sent. GenerateSimpleEventDictionary builds
 * input in the shape the simple path expects.
 */
using System;
using MideRel.Analytics;
using MideRel.Logs;
using System.Collections.Generic;
using MideRel.Appsflyer;
using MideRel.Utils;

namespace BoardKings.Analytics.Sender
{
    public class BKAppsFlyerAnalyticsSender : IAnalyticsSender
    {
        private const string EVENT_NAME_KEY = "EventName";
        private const string SIMPLE_EVENT_VALUE_KEY = "SimpleEventValue";
        private const string LOGGER_PREFIX = "BKAppsFlyerAnalyticsSender";

        private const string DEBUG_EVENT_EVENTNAME = "EventName={0}:";
        private const string DEBUG_EVENT_DICTIONARY = "\nKey={0} Value={1}, ";

        public event Action<string> ServerResponse;

        private IAppsflyerManager _appsflyerManager;

        public BKAppsFlyerAnalyticsSender(IAppsflyerManager appsflyerManager)
        {
            _appsflyerManager = appsflyerManager;
        }

        /// <summary>
        /// Example: ("Level", 5) gives {EventName: "Level", SimpleEventValue: 5}, which SubmitEvent
        /// then sends through TrackEvent rather than TrackRichEvent.
        /// </summary>
        public static Dictionary<string, object> GenerateSimpleEventDictionary(string name, object value)
        {
            return new Dictionary<string, object>()
            {
                {EVENT_NAME_KEY, name },
                { SIMPLE_EVENT_VALUE_KEY, value  }
            };
        }

        public void SubmitSingleEvent(SerializedEventToSend eventToSend)
        {
            JellyLogger.Log("Submit single event to send ", LogLevelType.Trace);
            SubmitEvent(eventToSend);
        }

        public void SubmitBatchedEvent(SerializedEventToSend eventToSend)
        {
            JellyLogger.Log("Submit batch to send ", LogLevelType.Trace);
            SubmitEvent(eventToSend);
        }

        private void SubmitEvent(SerializedEventToSend eventToSend)
        {
            // The name and value keys are removed from this dictionary in place before tracking,
            // so the rich event and the debug log carry only the remaining entries.
            Dictionary<string, string> eventContent = JsonUtil.Deserialize<Dictionary<string, string>>(eventToSend.SerializedEvent);

            string eventName = ExtractEventName(eventContent);
            string simpleEventValue;
            bool eventHasSingleValue;
            eventHasSingleValue = TryExtractSimpleEventValue(eventContent, out simpleEventValue);
            if (eventHasSingleValue)
            {
                _appsflyerManager.TrackEvent(eventName, simpleEventValue);
            } else
            {
                _appsflyerManager.TrackRichEvent(eventName, eventContent);
            }
            LogEventDebugString(eventName, eventContent);
        }

        private string ExtractEventName(Dictionary<string, string> eventData)
        {
            // The indexer throws KeyNotFoundException when the event has no EventName key, so
            // every event sent here must include it.
            string eventName = eventData[EVENT_NAME_KEY];
            eventData.Remove(EVENT_NAME_KEY);
            return eventName;
        }

        private bool TryExtractSimpleEventValue(Dictionary<string, string> eventData, out string value)
        {
            // Removed only when found, so an event without it keeps all its entries for
            // TrackRichEvent.
            bool succsess = eventData.TryGetValue(SIMPLE_EVENT_VALUE_KEY, out value);
            if (succsess)
            {
                eventData.Remove(SIMPLE_EVENT_VALUE_KEY);
            }
            return succsess;
        }

        private void LogEventDebugString(string eventName, Dictionary<string, string> eventData)
        {
            // Example: name "Sale" with the single entry af_currency USD logs "sent
            // event:EventName=Sale:" followed by "Key=af_currency Value=USD, " on a new line.
            string debugMessage = string.Format(DEBUG_EVENT_EVENTNAME, eventName);

            foreach (var item in eventData)
            {
                debugMessage += string.Format(DEBUG_EVENT_DICTIONARY, item.Key, item.Value);
            }
            JellyLogger.Log("sent event:" + debugMessage, LogLevelType.Log);
        }
        
    }
}
