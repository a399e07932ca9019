namespace MideRel.Billing.Misc {
  /// <summary>
  /// A request to buy a store product.
  /// </summary>
  public class PurchaseRequest {
    public PurchaseRequest(string productId) {
      ProductId = productId;
    }

    public string ProductId { get; private set; }
  }
}
