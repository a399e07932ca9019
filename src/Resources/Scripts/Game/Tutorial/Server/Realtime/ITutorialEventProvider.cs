/*
 * Two-way channel of remote player messages for the tutorial: it raises received messages and
 * sends outgoing ones.
 */
using System;
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.Tutorial.Server.Realtime
{
	public interface ITutorialEventProvider
	{
		event Action<BaseRemotePlayerMessage> MessageReceived;

		void SendMessage(BaseRemotePlayerMessage message);
	}
}
