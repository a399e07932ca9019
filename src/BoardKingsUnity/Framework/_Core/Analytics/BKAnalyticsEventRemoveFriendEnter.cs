/*
 * Builds the Remove_Friends_Popup_Open analytics event for a remote user id and user type.
 */
namespace BoardKings.Analytics.Events
{

    public class BKAnalyticsEventRemoveFriendEnter : BaseBKAnalyticsSessionEvent
    {

        public BKAnalyticsEventRemoveFriendEnter(string remoteUserID, RemoteUserTypes remoteUserType)
            : base("Remove_Friends_Popup_Open")
        {
            RemoteUserID = remoteUserID;
            // Only RemoteUserTypes.Facebook maps to a value, "FB"; any other type leaves
            // RemoteUserType null.
            if (remoteUserType == RemoteUserTypes.Facebook) RemoteUserType = "FB";

        }

        public string RemoteUserID { get; private set; }
        public string RemoteUserType { get; private set; }

    }
}
