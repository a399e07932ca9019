/*
 * Reply to an add-friend request, adding no fields to its base response.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.FriendConnector.Communication.Responses
{
	public class ServerResponseAddFriend : BaseServerResponse
	{
		public ServerResponseAddFriend()
        {
        }

	}
}
