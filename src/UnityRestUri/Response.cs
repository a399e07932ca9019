/*
 * Pairs the raw ServerResponse with a typed payload of type T for listeners.
 */
using System.Text;

namespace MideRel.ServerComms.GameServerComms
{
	public class Response<T>
	{
		public Response(ServerResponse serverResponse, T responseData)
		{
			this.ServerResponse = serverResponse;
			ResponseData = responseData;
		}

		public ServerResponse ServerResponse { get; private set; }
		public T ResponseData { get; private set; }

		/// <summary>
		/// Prints the ServerResponse block, then the payload only when it is not null;
		/// ServerResponse must be set, since it is formatted unconditionally.
		/// </summary>
		public override string ToString()
		{
			var builder = new StringBuilder();

			builder.AppendLine("\n[Response]");
			builder.AppendLine(ServerResponse.ToString());
			if (ResponseData != null)
			{
				builder.AppendLine(ResponseData.ToString());
			}

			return builder.ToString();
		}
	}
}
