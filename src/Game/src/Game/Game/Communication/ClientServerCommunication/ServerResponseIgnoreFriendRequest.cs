/*
 * Response to an ignore request, reporting whether it succeeded.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector
{
	public class ServerResponseIgnoreFriendRequest : BaseServerResponse
	{
		public bool IgnoreSucceed { get; set; }
	}
}
