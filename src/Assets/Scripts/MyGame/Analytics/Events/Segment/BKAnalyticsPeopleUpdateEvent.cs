/*
 * Builds a MixPanel people update. One root dictionary holds a single key, "$" plus the action
 * type name, whose value is the property dictionary that RegisterPersonData calls fill. The event
 * has no name, and GetDataDictionary hands out the root for sending.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using BoardKings.Analytics.Events;
using MideRel.Analytics;
using MideRel.Utils;

namespace BoardKings.Analytics.Events
{
	public class BKAnalyticsPeopleUpdateEvent : AbstractAnalyticsEvent
	{
		private readonly Events.Data.MixPanelPeopleActionType _mixPanelPeopleAction;

		private readonly Dictionary<string, object> _rootDictionary = new Dictionary<string, object>();
		private readonly Dictionary<string, object> _propertyDictionary = new Dictionary<string, object>();

		public BKAnalyticsPeopleUpdateEvent(Events.Data.MixPanelPeopleActionType actionType)
		{
			var actionJsonPropertyName = GetActionTypeName(actionType);
			_mixPanelPeopleAction = actionType;
			// The inner dictionary is stored by reference, so properties registered after
			// construction still appear under the action key.
			_rootDictionary[actionJsonPropertyName] = _propertyDictionary;
		}

		public override string EventName
		{
			get { return null; }
		}

		public void RegisterPersonData(Data.PersonProperty key, object value)
		{
			RegisterDynamicPersonData(key.ToString(), value);
		}

		public void RegisterDynamicPersonData(string key, object value)
		{
			_propertyDictionary[key] = value;
		}

		public Dictionary<string, object> GetDataDictionary()
		{
			// Shallow copy: adding keys to the copy leaves the root unchanged, but the inner
			// property dictionary is the same shared instance.
			return new Dictionary<string, object>(_rootDictionary);
		}

		private string GetActionTypeName(Events.Data.MixPanelPeopleActionType actionType)
		{
			return "$" + actionType;
		}

		public override string ToString()
		{
			return string.Format("[BKAnalyticsPeopleUpdateEvent: {0}]",
				JsonUtil.Serialize(_rootDictionary));
		}
	}
}
