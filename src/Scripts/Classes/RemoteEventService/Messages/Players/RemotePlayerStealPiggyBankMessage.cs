/*
 * Resource-transfer message with no extra fields, routed to RemotePlayerStoleFromPiggyBank.
 */
namespace BoardKings.RemoteEventService.Messages.Players
{
  public sealed class RemotePlayerStealPiggyBankMessage : Common.BaseResourcesTransferMessage
  {
    public RemotePlayerStealPiggyBankMessage() {}
  }
}
