/*
 * Session analytics event named Code_Send that carries the remote user ID given to its
 * constructor.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventCodeSend : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventCodeSend(string remoteUserID) : base("Code_Send")
        {
            RemoteUserID = remoteUserID;
        }

        public string RemoteUserID { get; private set; }
    }
}
