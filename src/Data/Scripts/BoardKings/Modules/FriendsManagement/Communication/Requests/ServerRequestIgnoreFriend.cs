/*
 * Request body carrying the public id of the friend to ignore.
 */
using System;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Requests
{
	public class ServerRequestIgnoreFriend : BaseServerRequest
	{
		public String PlayerPublicIdToIgnore
		{
			get;
			set;
		}
	}
}
