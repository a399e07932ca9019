/*
 * Reports the outcome of a product list refresh: a success flag, an error message, the user's
 * owned transaction products and the store's product details, all set once in the constructor.
 * ToString writes a header, the flag and the message, then each list item through its own ToString
 * under a section label.
 */
using System.Collections.Generic;
using MideRel.Billing.ProductObject;
using MideRel.Extensions;
using System.Text;

namespace MideRel.Billing.BillingEventArgs
{
	public class ProductListUpdatedEventArgs
	{
		public bool IsUpdatedSuccessfully{ get; private set; }
		public string ErrorMessage{ get; private set; }
		public List<TransactionProduct> UserOwnedProducts{ get; private set; }
		public List<StoreProductDetails> StoreProductDetailList{ get; private set; }

		/// <summary>
		/// errorMessage defaults to an empty string; both lists are kept as the same references the
		/// caller passed, so later changes to them show up here.
		/// </summary>
		public ProductListUpdatedEventArgs(bool isUpdatedSuccessfully, 
											List<TransactionProduct> userOwnedProducts, 
											List<StoreProductDetails> storeProductDetailList,
											string errorMessage = "")
		{
			IsUpdatedSuccessfully = isUpdatedSuccessfully;
			UserOwnedProducts = userOwnedProducts;
			StoreProductDetailList = storeProductDetailList;
			ErrorMessage = errorMessage;
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("\n[ProductListUpdatedEventArgs]");
			stringBuilder.AppendLine("IsUpdatedSuccessfully: " + IsUpdatedSuccessfully);
			stringBuilder.AppendLine("ErrorMessage: " + ErrorMessage);

			stringBuilder.AppendLine("UserOwnedProducts: ");
			// When IsNullOrEmpty reports true, a placeholder line stands in for the items so the
			// section label is never left without content.
			if (UserOwnedProducts.IsNullOrEmpty())
			{
				stringBuilder.AppendLine("***** No owned products. *****");
			}
			else
			{
				foreach (TransactionProduct transactionProduct in UserOwnedProducts)
				{
					stringBuilder.AppendLine(transactionProduct.ToString());
				}
			}

			stringBuilder.AppendLine("StoreProductDetailList: ");
			// The store listing follows the same rule with its own placeholder text.
			if (StoreProductDetailList.IsNullOrEmpty())
			{
				stringBuilder.AppendLine("***** Store listing is empty. *****");
			}
			else
			{
				foreach (StoreProductDetails productDetails in StoreProductDetailList)
				{
					stringBuilder.AppendLine(productDetails.ToString());
				}
			}
			
			return stringBuilder.ToString();
		}
	}
}
