/*
 * Message type whose only addition is a ToString that tags the sender's public player id onto the
 * shared resources-transfer base.
 */
namespace BoardKings.RemoteEventService.Messages.Players
{
    public sealed class RemotePlayerStealCarrotKingMessage : Common.BaseResourcesTransferMessage
    {
        public override string ToString()
        {
            return string.Format("[RemotePlayerStealCarrotKingMessage:{0}]", SenderPublicPlayerId);
        }
    }
}
