/*
 * Reply to a block request, carrying one public id in a field named for ignoring.
 */
using System;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses
{
	public class ServerResponseBlockPlayer : BaseServerResponse
	{
		public ServerResponseBlockPlayer()
        {
        }

		public String PlayerPublicIdToIgnore
		{
			get;
			set;
		}
	}
}
