/*
 * Request for the friends list, carrying no fields beyond its base request.
 */
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.FriendConnector.Communication.Requests
{
	public class ServerRequestListFriends : BaseServerRequest
	{
		public ServerRequestListFriends()
        {
        }
	}
}
