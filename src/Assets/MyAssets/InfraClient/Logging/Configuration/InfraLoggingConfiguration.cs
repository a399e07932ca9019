using MideRel.Configuration.Interfaces;

namespace MideRel.InfraClient.Logging.Configuration
{
	/// <summary>
	/// Settings of the infrastructure's logging service (filled from the pre-login data).
	/// </summary>
	public class InfraLoggingConfiguration : IConfigurable
	{
		public string GameId { get; set; }

		public string Url { get; set; }

		public LoggingLevelType MinLoggingLevel { get; set; }

		public int MaxLogMessageLength { get; set; }

		public string[] IgnoredPhrases { get; set; }
	}
}
