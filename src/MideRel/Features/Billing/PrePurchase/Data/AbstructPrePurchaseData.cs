namespace MideRel.Billing.PrePurchase.Data {
  /// <summary>
  /// Data that a pre-purchase flow (IPrePurchaseHandler) hands to the purchase.
  /// </summary>
  public abstract class AbstructPrePurchaseData {
  }
}
