/*
 * Reply to an ignore request, with a flag saying whether the ignore succeeded.
 */
using System;
using BoardKings.Game.Communication;

namespace BoardKings.FriendConnector.Communication.Responses
{
	public class ServerResponseIgnoreFriend : BaseServerResponse
	{
		public ServerResponseIgnoreFriend()
        {
        }

		public Boolean IgnoreSucceed
		{
			get;
			set;
		}
	}
}
