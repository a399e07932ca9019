/*
 * Base class for the game's analytics events. It holds the event name and the shared device
 * fields, serializes itself to compact JSON that skips default-valued members, and returns one
 * dictionary per analytics service through DictionaryRepresentation. Subclasses choose what each
 * service gets by overriding the four representation methods, and Google Cloud reuses whatever the
 * MixPanel method returns.
 */
using System;
using System.Collections.Generic;
using BoardKings.Timing;
using Newtonsoft.Json;
using MideRel.Analytics;

namespace BoardKings.Analytics.Events
{
	public abstract class BaseBKAnalyticsEvent : AbstractAnalyticsEvent
	{
		protected const string EVENT_NAME_ATTRIBUTE = "EventName";
		private readonly string _eventName;

		public string OperatingSystem;
		public string ApplicationPlatform;
		public string UDID;
		public string Version;

		public BaseBKAnalyticsEvent (string eventName)
		{
			_eventName = eventName;
		}

		public override string EventName {
			get {
				return _eventName;
			}
		}

		public override string ToString ()
		{
			// DefaultValueHandling.Ignore drops any member equal to its default, either the
			// [DefaultValue] given or the type default, so null strings, zero numbers and false
			// flags never appear.
			string serializedEvent = JsonConvert.SerializeObject (this, Formatting.None, new JsonSerializerSettings {
				DefaultValueHandling = DefaultValueHandling.Ignore
			});
			return serializedEvent;
		}

		public virtual Dictionary<string, object> DictionaryRepresentation (AnalyticType analyticType)
		{
			switch (analyticType) {
			case AnalyticType.Facebook:
				return FacebookDictionaryRepresentation ();
			case AnalyticType.Appsflyer:
				return AppsFlyerDictionaryRepresentation ();
			case AnalyticType.MixPanel:
				return MixPanelDictionaryRepresentation ();
			case AnalyticType.GoogleCloud:
				return GoogleCloudRepresentation ();

			default:
				throw new Exception ("Unknown AnalyticType: " + analyticType);
			}
		}

		public virtual Dictionary<string, object> FacebookDictionaryRepresentation ()
		{
			return null;
		}

		public virtual Dictionary<string, object> AppsFlyerDictionaryRepresentation ()
		{
			return null;
		}

		public virtual Dictionary<string, object> MixPanelDictionaryRepresentation ()
		{
			// The JSON round trip makes the keys the serialized names, including JsonProperty
			// renames, and leaves omitted defaults absent.
			string serializedEvent = ToString ();
			return JsonConvert.DeserializeObject<Dictionary<string, object>> (serializedEvent);
		}

		public virtual Dictionary<string, object> GoogleCloudRepresentation ()
		{
			return MixPanelDictionaryRepresentation ();
		}
	}
}
