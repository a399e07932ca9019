/*
 * Carries a product id with its transaction data through purchase, verification and consumption.
 * Any field other than the id may be null, for example when only the requested id is known.
 */
namespace MideRel.Billing.ProductObject {
  /// <summary>
  /// A purchased product with its store transaction and receipt.
  /// </summary>
  public class TransactionProduct {
    public TransactionProduct(string productId, string transactionId, string signature, string receipt, string developerPayload) {
      ProductId = productId;
      TransactionId = transactionId;
      Signature = signature;
      Receipt = receipt;
      DeveloperPayload = developerPayload;
    }

    public string ProductId { get; private set; }

    public string TransactionId { get; private set; }

    public string Signature { get; private set; }

    public string Receipt { get; private set; }

    public string DeveloperPayload { get; private set; }

    /// <summary>
    /// Leaves out Signature and Receipt.
    /// </summary>
    public override string ToString() {
      return string.Format("[TransactionProduct] ProductId: {0}, TransactionId: {1}, DeveloperPayload: {2}",
          ProductId, TransactionId, DeveloperPayload);
    }
  }
}
