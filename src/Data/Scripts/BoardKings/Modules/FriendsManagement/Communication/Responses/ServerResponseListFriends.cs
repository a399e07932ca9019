/*
 * Reply carrying the friends list; FriendManagementService keeps this list object itself as its
 * cached friends.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.FriendConnector.Communication.Responses
{
	public class ServerResponseListFriends : BaseServerResponse
	{
		public ServerResponseListFriends()
        {
        }
		public List<BasePlayer> Friends
		{
			get;
			set;
		}
	}
}
