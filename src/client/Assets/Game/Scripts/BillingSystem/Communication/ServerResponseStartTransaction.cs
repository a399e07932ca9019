/*
 * Reply to a start-transaction request, returning the new transaction's id.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerResponseStartTransaction : BaseServerResponse
    {
        public string TransactionId { get; set; }
    }
}
