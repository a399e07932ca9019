/*
 * Request for pending friendship invites, with no fields beyond its base.
 */
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests
{
	public class ServerRequestListFriendshipInvites : BaseServerRequest
	{
		public ServerRequestListFriendshipInvites()
		{
		}
	}
}
