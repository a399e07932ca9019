/*
 * Resource-carrying request to claim one friendship prize by its id.
 */
using BoardKings.Game.Communication;

namespace BK.FriendConnector
{
	public class ServerRequestClaimFriendPrize : BaseServerResourceRequest
	{
		public string PrizeId { get; set; }
	}
}
