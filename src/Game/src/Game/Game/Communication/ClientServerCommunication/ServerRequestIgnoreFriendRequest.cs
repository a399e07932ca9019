/*
 * Request to ignore the friend request from the given public player id.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector
{
	public class ServerRequestIgnoreFriendRequest : BaseServerRequest
	{
		public string PlayerPublicIdToIgnore { get; set; }
	}
}
