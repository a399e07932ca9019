/*
 * Request body naming, by public id, the player to block.
 */
using System;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests
{
	public class ServerRequestBlockPlayer : BaseServerRequest
	{
		public String PlayerPublicIdToBlock
		{
			get;
			set;
		}
	}
}
