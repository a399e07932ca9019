/*
 * Immutable timeout and retry pair; DefaultParameters gives a 20-second timeout and one retry.
 */
namespace MideRel.ServerComms.MetaData
{
	public class RequestParameters
	{
		public const float DEFAULT_TIMEOUT = 20f;
		public const int DEFAULT_MAX_RETRIES = 1;
			
		public static readonly RequestParameters DefaultParameters =
			new RequestParameters(DEFAULT_TIMEOUT, DEFAULT_MAX_RETRIES);
		
		/// <summary>
		/// Both values are stored as given, with no range checks on either argument.
		/// </summary>
		public RequestParameters(float timeoutSecs, int maxRetries)
		{
			TimeoutSecs = timeoutSecs;
			MaxRetries = maxRetries;
		}

		public float TimeoutSecs { get; private set; }
		public int MaxRetries { get; private set; }
	}
}
