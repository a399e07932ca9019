/*
 * Builds the FB_Connect event for session analytics and supplies a separate, smaller dictionary
 * for AppsFlyer and Facebook.
 */
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventConnectToFacebook : BaseBKAnalyticsSessionEvent
    {
        public string ActionType { get; private set; }

        private const string FB_ANALYTICS_EVENT_NAME = "FBConnect";

        /// <summary>
        /// Keeps the enum because the dictionary builder branches on it, while ActionType holds
        /// only its name.
        /// </summary>
        private readonly FacebookActionType _actionType;

        public BKAnalyticsEventConnectToFacebook( FacebookActionType actionType ) : base("FB_Connect")
        {
            _actionType = actionType;
            ActionType = actionType.ToString();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return NonMixPanelDictionaryRepresentation();
        }

        /// <summary>
        /// Disconnects return null; connects return a dictionary that holds only FBConnect under
        /// the base class's event name key.
        /// </summary>
        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            if(_actionType == FacebookActionType.Disconnect)
            {
                return null;
            }

            var result = new Dictionary<string, object>();
            result[EVENT_NAME_ATTRIBUTE] = FB_ANALYTICS_EVENT_NAME;
            return result;
        }
    }
}
