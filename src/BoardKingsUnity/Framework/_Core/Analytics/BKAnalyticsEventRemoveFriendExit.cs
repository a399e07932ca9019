/*
 * Builds the Remove_Friends_Popup_Close analytics event, mapping the user type and the outcome to
 * short strings.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventRemoveFriendExit : BaseBKAnalyticsSessionEvent
    {
        private const string REMOVED_FRIEND = "Removed";

        public BKAnalyticsEventRemoveFriendExit(string remoteUserID, RemoteUserTypes remoteUserType, bool didRemove) : base("Remove_Friends_Popup_Close")
        {
            RemoteUserID = remoteUserID;
            if (remoteUserType == RemoteUserTypes.Facebook) RemoteUserType = "FB";
            // ActionType is "Removed" only when didRemove is true and stays null otherwise, just
            // as RemoteUserType is "FB" only for Facebook users.
            if (didRemove) ActionType = REMOVED_FRIEND;
        }

        public string RemoteUserID { get; private set; }
        public string RemoteUserType { get; private set; }
        public string ActionType { get; private set; }
    }
}
