/*
 * Server request carrying receipt data, its signature and transaction id for validation.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Billing.Communication
{
    public class ServerRequestValidate : BaseServerRequest
    {
        public string ReceiptData { get; set; }
        public string ReceiptSignature { get; set; }
        public string TransactionId { get; set; }
    }
}
