namespace MideRel.ServerComms.EventArguments
{
	/// <summary>
	/// Raised (IServerRequestCallbacks.OnSendRequest) when a server request is sent.
	/// </summary>
	public class ServerRequestEventArgs
	{
		public ServerRequestEventArgs(int requestId, string url)
		{
			RequestId = requestId;
			Url = url;
		}

		public int RequestId { get; private set; }
		public string Url { get; private set; }
	}
}
