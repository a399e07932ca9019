/*
 * Immutable record of one request's outcome: id, status, raw body, error text and retry count.
 * ToString prints every field except RequestId, one labeled field per line, for logging.
 */
using System.Text;

namespace MideRel.ServerComms.GameServerComms
{
	public class ServerResponse
	{
		public ServerResponse(int requestId, ResponseStatusType responseStatus, string responseData, string errorMessage, int retryCount)
		{
			RequestId = requestId;
			ResponseStatus = responseStatus;
			ResponseData = responseData;
			ErrorMessage = errorMessage;
			RetryCount = retryCount;
		}

		public int RequestId { get; private set; }
		public ResponseStatusType ResponseStatus { get; private set; }
		public string ResponseData { get; private set; }
		public string ErrorMessage { get; private set; }
		public int RetryCount { get; private set; }

		public override string ToString()
		{
			var builder = new StringBuilder();

			// A null ResponseData or ErrorMessage prints as nothing after its label, because
			// string concatenation treats null as empty.
			builder.AppendLine("\n[ServerResponse]");
			builder.AppendLine("ResponseStatus: " + ResponseStatus);
			builder.AppendLine("ResponseData: " + ResponseData);
			builder.AppendLine("ErrorMessage: " + ErrorMessage);
			builder.AppendLine("RetryCount: " + RetryCount);

			return builder.ToString();
		}
	}
}
