using System;
using MideRel.InfraClient.Logging.Sources;
using MideRel.Logs;

namespace BoardKings.Logs
{
	public interface IBKLoggingService : IDisposable, ILoggingSource, TelraRa
	{
		TelraRa GetLogger(string prefix);

		void RemoveLogger(TelraRa logger);

		void RemoveLogger(string prefix);
	}
}
