/*
 * Holds a product id with its price text as the store formats it; the IAP engine fills it from
 * each purchasable product's localized price string.
 */
namespace MideRel.Billing.ProductObject {
  /// <summary>
  /// A product as the store lists it.
  /// </summary>
  public class StoreProductDetails {
    public StoreProductDetails(string productId, string formattedPrice) {
      ProductId = productId;
      FormattedPrice = formattedPrice;
    }

    public string ProductId { get; private set; }

    public string FormattedPrice { get; private set; }

    public override string ToString() {
      return string.Format("[StoreProductDetails] ProductId: {0}, FormattedPrice: {1}", ProductId, FormattedPrice);
    }
  }
}
