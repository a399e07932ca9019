/*
 * Hands each message passed to SendMessage to MessageReceived subscribers within the same call,
 * with no network in between.
 */
using System;
using BoardKings.RemoteEventService.Messages.Players.Common;
using MideRel.Extensions;

namespace BoardKings.Tutorial.Server.Realtime
{
	public class TutorialEventProvider : ITutorialEventProvider
    {
        public event Action<BaseRemotePlayerMessage> MessageReceived;

        public void SendMessage(BaseRemotePlayerMessage message)
        {
            MessageReceived.SafeInvoke(message);
        }
    }
}
