/*
 * Wraps one prepurchase data object for a completion event; ToString prints a header line followed
 * by that object's own ToString.
 */
using MideRel.Billing.PrePurchase.Data;
using MideRel.Extensions;
using System.Text;

namespace MideRel.Billing.BillingEventArgs
{
	public class PrePurchaseCompletedEventArgs
	{
		public AbstructPrePurchaseData PrePurchaseData{ get; private set; }
		
		public PrePurchaseCompletedEventArgs( AbstructPrePurchaseData prePurchaseData )
		{
			PrePurchaseData = prePurchaseData;
		}
		
		public override string ToString()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("[PrePurchaseCompletedEventArgs]");
			// PrePurchaseData is dereferenced here, so it must be non-null whenever this is
			// logged.
			stringBuilder.AppendLine(PrePurchaseData.ToString());

			return stringBuilder.ToString();
		}
	}
}
