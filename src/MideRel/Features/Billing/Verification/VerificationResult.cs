namespace MideRel.Billing.Verification {
  /// <summary>
  /// The verdict of an IVerifier on a purchase.
  /// </summary>
  public class VerificationResult {
  }
}
