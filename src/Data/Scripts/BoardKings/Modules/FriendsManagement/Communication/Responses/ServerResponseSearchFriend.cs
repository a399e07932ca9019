/*
 * Reply to a friend-code search: the player found and the state of any friend request with that
 * player.
 */
using BoardKings.FriendConnector.Communication.Data;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.FriendConnector.Communication.Responses
{
	public class ServerResponseSearchFriend : BaseServerResponse
	{
		public ServerResponseSearchFriend()
        {
        }
		
		public BasePlayer FriendData
		{
			get;
			set;
		}

		public FriendRequestStateType FriendRequestStateType
		{
			get;
			set;
		}
	}
}
