/*
 * Server request that cancels the transaction with the given id.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerRequestCancelTransaction : BaseServerRequest
    {
        public string TransactionId { get; set; }
    }
}
