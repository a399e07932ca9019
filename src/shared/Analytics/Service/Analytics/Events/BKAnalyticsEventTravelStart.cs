/*
 * Travel_Start analytics event for a trip to another player's board. The constructor records the
 * travel id, the remote player's public id, score, progression level and police balance, and a
 * user type label. The Facebook and AppsFlyer overrides share one builder, which returns a
 * dictionary holding only an event name chosen from the travel type.
 */
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTravelStart : BaseBKAnalyticsSessionEvent
    {
        #region Const Fields

        private const string TRAVEL_TO_FRIEND_EVENT_NAME = "Train_Visit_Friend";
        private const string TRAVEL_EVENT_NAME = "Train_Visit";
        private const string SUGGESTED_FRIEND_NAME = "SuggestedFriend";
        #endregion

        #region Properties

        public int TravelId;
        public string RemoteUserType;
        public string RemoteUserId;
        public int RemotePLevel;
        public int RemoteUserScore;
        public int RemoteUserPoliceBalance;
        /// <summary>
        /// The raw travel type is kept for choosing the Facebook and AppsFlyer event name, because
        /// RemoteUserType may hold a label that is not an enum name.
        /// </summary>
        private readonly TravelType _remoteTravelType;
        #endregion

        #region Constructor

        public BKAnalyticsEventTravelStart(int travelId, TravelType remoteTravelType, BasePublicPlayer remoteUser, int remoteProgressionLevel, int remotePoliceBalance, bool isSuggested = false) : base("Travel_Start")
        {
            this.TravelId = travelId;
            // A suggested friend is labelled SuggestedFriend. For any other travel type
            // isSuggested is ignored, so such a trip still reports its enum name even when the
            // flag is true.
            this.RemoteUserType = (remoteTravelType == TravelType.Friend && isSuggested) ? SUGGESTED_FRIEND_NAME : remoteTravelType.ToString();
            this._remoteTravelType = remoteTravelType;
            this.RemoteUserId = remoteUser.PublicPlayerId;
            this.RemoteUserScore = remoteUser.Score;
            this.RemotePLevel = remoteProgressionLevel;
            this.RemoteUserPoliceBalance = remotePoliceBalance;
        }
        #endregion

        public override Dictionary<string, object> FacebookDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        public override Dictionary<string, object> AppsFlyerDictionaryRepresentation()
        {
            return this.NonMixPanelDictionaryRepresentation();
        }

        private Dictionary<string, object> NonMixPanelDictionaryRepresentation()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            // Suggested friends still map to Train_Visit_Friend, because the switch reads the raw
            // travel type; all non-friend types use Train_Visit.
            switch (this._remoteTravelType)
            {
                case TravelType.Friend:
                    result[EVENT_NAME_ATTRIBUTE] = TRAVEL_TO_FRIEND_EVENT_NAME;
                    break;

                default:
                    result[EVENT_NAME_ATTRIBUTE] = TRAVEL_EVENT_NAME;
                    break;
            }
            return result;
        }
    }
}
