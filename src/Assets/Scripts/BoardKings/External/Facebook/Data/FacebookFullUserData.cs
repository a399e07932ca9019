using MideRel.Facebook.DataTypes.Json;
using BoardKings.Player;
using Newtonsoft.Json;

namespace BoardKings.External.Facebook.Data
{
    /// <summary>
    /// Facebook full user data.
    /// </summary>
    public class FacebookFullUserData : FacebookPlayingUserData
    {
        /// <summary>
        /// The user's granted permissions.
        /// </summary>
        [JsonProperty(PropertyName = "permissions")]
        public FacebookPermissionCollection UserPermissions;

        /// <summary>
        /// The user's playing friends.
        /// </summary>
        [JsonProperty(PropertyName = "friends")]
        public FacebookFriendCollection PlayingFriends;

        /// <summary>
        /// The user's friends that can be invited to come and play.
        /// </summary>
        [JsonProperty(PropertyName = "invitable_friends")]
        public FacebookFriendCollection InvitableFriends;

        public bool IsFriendWith(string friendId)
        {
            if (PlayingFriends == null)
            {
                return false;
            }
            return PlayingFriends.ContainsFriendWithId (friendId);
        }

        public bool CanInviteToPlay(string friendId)
        {
            if (InvitableFriends == null)
            {
                return false;
            }
            return InvitableFriends.ContainsFriendWithId (friendId);
        }
    }
}
