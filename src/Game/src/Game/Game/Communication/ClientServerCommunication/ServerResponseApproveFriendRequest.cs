/*
 * Response to an approval, carrying the new friend and the claimable friend-invite prizes that
 * come with it.
 */
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Player;
using System.Collections.Generic;

namespace BK.FriendConnector
{
	public class ServerResponseApproveFriendRequest : BaseServerResponse
	{
		public BasePlayer NewFriend { get; set; }
		public List<FriendInvitePrize> ClaimableFriendsPrizes { get; set; }
	}
}
