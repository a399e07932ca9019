/*
 * Request that carries a friend code for the server to look up a player.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.FriendConnector.Communication.Requests
{
	public class ServerRequestSearchFriend : BaseServerRequest
	{
		public ServerRequestSearchFriend()
        {
        }
	
		public String FriendCode
		{
			get; set;
		}
	}
}
