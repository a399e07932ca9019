/*
 * Describes one step of a purchase: its progress state, the transaction product involved and an
 * optional error message, each set once at construction. ToString prints them on separate lines
 * after a header, using the product's own ToString.
 */
using MideRel.Billing.Misc;
using MideRel.Billing.ProductObject;
using System.Text;

namespace MideRel.Billing.BillingEventArgs
{
	public class PurchaseProgressEventArgs
	{
		public PurchaseProgressStateType ProgressState{ get; private set; }
		public TransactionProduct TransactionProduct{ get; private set; }
		public string ErrorMessage{ get; private set; }

		public PurchaseProgressEventArgs(PurchaseProgressStateType progressState,  
											TransactionProduct transactionProduct, 
											string errorMessage = "")
		{
			ProgressState = progressState;
			TransactionProduct = transactionProduct;
			ErrorMessage = errorMessage;
		}

		public override string ToString()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("\n[PurchaseProgressEventArgs]");
			stringBuilder.AppendLine("ProgressState = " + ProgressState);
			// TransactionProduct is dereferenced, so it must be non-null whenever this object is
			// logged.
			stringBuilder.AppendLine(TransactionProduct.ToString());
			stringBuilder.AppendLine("ErrorMessage = " + ErrorMessage);

			return stringBuilder.ToString();
		}
	}
}
