/*
 * Response to a prize claim, carrying the resource change and the updated friendship prize data.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;

namespace BK.FriendConnector
{
	public class ServerResponseClaimFriendPrize : BaseServerPlayerResourceResponse
	{
		public BKResource DeltaResources { get; set; }
		public FriendshipPrizeData FriendshipPrizeData { get; set; }
    }
}
