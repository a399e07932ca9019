/*
 * Request body carrying the public id of the player to invite.
 */
using System;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests
{
	public class ServerRequestInvitePlayer : BaseServerRequest
	{
		public String PlayerPublicIdToInvite
		{
			get;
			set;
		}
	}
}
