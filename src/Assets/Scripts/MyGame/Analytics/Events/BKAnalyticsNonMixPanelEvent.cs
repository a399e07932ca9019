using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    /// <summary>
    /// Base for events sent only to Facebook and AppsFlyer. Both get the dictionary from
    /// NonMixPanelDictionaryRepresentation, which by default holds just EventName, while MixPanel,
    /// and therefore Google Cloud, gets null.
    /// </summary>
    public abstract class BaseBKNonMixPanelEvent : BaseBKAnalyticsEvent
    {
        public BaseBKNonMixPanelEvent(string eventName) : base(eventName)
        {
        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> MixPanelDictionaryRepresentation()
        {
            return null;
        }

        /// <summary>
        /// Subclasses can override this to add keys; start from the base result to keep EventName.
        /// </summary>
        public virtual Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            ret[EVENT_NAME_ATTRIBUTE] = this.EventName;
            return ret;
        }
    }
}
