using System;
using MideRel.InfraClient.Logging.Sources;
using MideRel.Logs;

namespace BoardKings.Logs
{
	public interface IBKLoggingService : IDisposable, ILoggingSource, ILogger
	{
		ILogger GetLogger(string prefix);

		void RemoveLogger(ILogger logger);

		void RemoveLogger(string prefix);
	}
}
