/*
 * A disposable logging source and logger that also hands out loggers by prefix and removes them.
 */
using System;
using MideRel.InfraClient.Logging.Sources;
using MideRel.Logs;

namespace BoardKings.Logs
{
	public interface IBKLoggingService : IDisposable, ILoggingSource, IJellyLogger
	{
		IJellyLogger GetLogger(string prefix);

		void RemoveLogger(IJellyLogger logger);

		void RemoveLogger(string prefix);
	}
}
