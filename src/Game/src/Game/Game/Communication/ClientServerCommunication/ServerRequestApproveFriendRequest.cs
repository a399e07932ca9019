/*
 * Request to approve the friend request from the given public player id.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector
{
	public class ServerRequestApproveFriendRequest : BaseServerRequest
	{
		public string PlayerPublicIdToApprove { get; set; }
	}
}
