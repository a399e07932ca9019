/*
 * Client-side login data. The device id is required by the constructor, and the other ids and
 * tokens are set afterwards. The platform is not stored; it is read from
 * TargetPlatformHelper.CurrentDeploymentPlatform on every access.
 */
using MideRel.Utils;

namespace BoardKings.Game.Communication
{
    public class RequestLoginData
    {
        public RequestLoginData( string udid )
        {
            UDID = udid;
        }

        public string UDID;

        public string TPID;

        public string FBID;

        public string FBAccessToken;

        public string FBBusinessToken;
        
        public string PushNotificationsToken;

        public int? SelectedAvatarId;

        public string CountryCode { get; set; }
        
        public string Name;

        public TargetPlatformType Platform
        {
            get
            {
                return TargetPlatformHelper.CurrentDeploymentPlatform;
            }
        }

        /// <summary>
        /// Builds one line of text from the ids and the access token; the business token, push
        /// token, avatar id, name and country code are left out.
        /// </summary>
        public override string ToString()
        {
            return "UDID:" + UDID +
                   "TPID:" + TPID +
                   " FBID:" + FBID +
                   " FBAccessToken:" + FBAccessToken;
        }
    }
}
