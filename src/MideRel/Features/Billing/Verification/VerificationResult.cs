using MideRel.Billing.ProductObject;

namespace MideRel.Billing.Verification {
  public enum VerificationStatusType {
    Valid,
    Invalid,
    Error
  }

  /// <summary>
  /// The verdict of an IVerifier on a purchase: valid, invalid, or not verified because of an error.
  /// </summary>
  public class VerificationResult {
    public VerificationResult(TransactionProduct transactionProduct, VerificationStatusType status, string errorMessage = "") {
      TransactionProduct = transactionProduct;
      Status = status;
      ErrorMessage = errorMessage;
    }

    public TransactionProduct TransactionProduct { get; private set; }

    public VerificationStatusType Status { get; private set; }

    public string ErrorMessage { get; private set; }
  }
}
