/*
 * Builds the Invite_Close event with the invite trigger, whether all friends were invited or an
 * invite was sent, and how many invites were sent or left unsent. For AppsFlyer and Facebook it
 * supplies a smaller InviteSent dictionary instead.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventInviteClosed : BaseBKAnalyticsSessionEvent
    {
        private const string NON_MIXPANEL_EVENT_NAME = "InviteSent";

        public string InviteTrigger { get; private set; }

        public bool InvitedAll { get; private set; }

        public bool InviteSent { get; private set; }

        [DefaultValue(0)]
        public int NumberOfInvites { get; private set; }

        [DefaultValue(0)]
        public int NumberOfUnsentInvites { get; private set; }

        public BKAnalyticsEventInviteClosed(FacebookInviteSourceType sourceType, bool invitedAll, bool inviteSent,
            int inviteCount, int cancelledCount) : base("Invite_Close")
        {
            InviteTrigger = sourceType.ToString();
            InvitedAll = invitedAll;
            InviteSent = inviteSent;
            NumberOfInvites = inviteCount;
            NumberOfUnsentInvites = cancelledCount;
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
        /// Returns null when no invite was sent. Otherwise it holds the event name InviteSent plus
        /// Value as a float, so 3 invites give 3.0.
        /// </summary>
        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            if(!InviteSent)
            {
                return null;
            }
            var result = new Dictionary<string, object>();
            result[EVENT_NAME_ATTRIBUTE] = NON_MIXPANEL_EVENT_NAME;
            result["Value"] = (float)NumberOfInvites;
            return result;
        }
    }
}
