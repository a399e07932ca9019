using System;
using MideRel.Configuration.BuiltIn;
using MideRel.InfraClient.Logging.Configuration;
using MideRel.InfraClient.Logging.Data;

namespace MideRel.InfraClient.Logging
{
	/// <summary>
	/// Sends the client's logs to the infrastructure's logging service.
	/// </summary>
	public interface IInfraLoggingService
	{
		event Action<ClientLogData> ClientLogSent;

		void Initialize(InfraLoggingConfiguration configuration, BuildConfiguration buildConfiguration);
	}
}
