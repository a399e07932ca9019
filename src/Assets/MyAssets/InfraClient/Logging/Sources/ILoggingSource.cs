using System;

namespace MideRel.InfraClient.Logging.Sources
{
	/// <summary>
	/// A source of log messages (message, stack trace, level) for the infrastructure's logging service.
	/// </summary>
	public interface ILoggingSource
	{
		event Action<string, string, LoggingLevelType> MessageLogged;
	}
}
