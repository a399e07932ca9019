/*
 * Resource-transfer message with no extra fields, routed to RemotePlayerPaidJailFine.
 */
namespace BoardKings.RemoteEventService.Messages.Players
{
  public class RemotePlayerPayJailFineMessage : Common.BaseResourcesTransferMessage
  {
    public RemotePlayerPayJailFineMessage() { }
  }
}
