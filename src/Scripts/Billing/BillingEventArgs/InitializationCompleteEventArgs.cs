/*
 * Carries the result of billing initialization: a success flag and an error message, both fixed at
 * construction. ToString gives a multi-line text for logs that starts with a blank line and a
 * bracketed header.
 */
using System.Text;

namespace MideRel.Billing.BillingEventArgs
{
	public class InitializationCompleteEventArgs 
	{
		public bool IsInitializedSuccessfully{ get; private set; }
		public string InitializationErrorMessage{ get; private set; }

		/// <summary>
		/// The error message defaults to an empty string, not null, so a success can be built from
		/// the flag alone.
		/// </summary>
		public InitializationCompleteEventArgs(bool isInitializedSuccessfully, string initializationErrorMessage = "")
		{
			IsInitializedSuccessfully = isInitializedSuccessfully;
			InitializationErrorMessage = initializationErrorMessage;
		}

		public override string ToString()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("\n[InitializationCompleteEventArgs]");
			stringBuilder.AppendLine("IsUpdatedSuccessfully: " + IsInitializedSuccessfully);
			stringBuilder.AppendLine("initializationErrorMessage: " + InitializationErrorMessage);

			return stringBuilder.ToString();
		}
	}
}
