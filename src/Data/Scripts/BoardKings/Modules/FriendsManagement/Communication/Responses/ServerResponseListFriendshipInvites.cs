/*
 * Reply carrying pending friend requests; BeginDataUpdate keeps this list object itself as the
 * cached invites without dispatching a change.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BK.FriendConnector;

namespace BoardKings.FriendConnector.Communication.Responses
{
	public class ServerResponseListFriendshipInvites : BaseServerResponse
	{
		public ServerResponseListFriendshipInvites()
		{
		}

		public List<FriendRequestData> FriendRequests
		{
			get;
			set;
		}
	}
}
