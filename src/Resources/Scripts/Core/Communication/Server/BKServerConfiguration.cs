/*
 * Server connection settings loaded as configuration, which also act as the factory for the
 * communicator. Instatiate uses the Mock flag to choose the mock or the real typed communicator,
 * points either one at ServerUrl, and gives it a logger created with the Comms prefix.
 */
using System.Collections.Generic;
using BoardKings.Game.ServerMock.Communicator;
using BoardKings.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.Interfaces;
using strange.extensions.context.api;

namespace BoardKings.Game.Communication.Server
{
    public class BKServerConfiguration : IConfigurable
    {
        private const string COMMS_LOG_PREFIX = "Comms";

        public bool Mock { get; set; }

        public string LoginFacebookId { get; set; }

        public string LoginFacebookAccessToken { get; set; }

        public string LoginThirdPartyId { get; set; }

        public string LoginDeviceId { get; set; }

        public string ServerUrl { get; set; }

        /// <summary>
        /// Both collections start empty rather than null and stay so unless a value is assigned.
        /// </summary>
        public string[] DevEnvUrls { get; set; } = new string[0];

        public List<ServerCommunicatorConfiguration> ServerCommunicatorConfigurations { get; set; } = new List<ServerCommunicatorConfiguration>();

        public IServerCommunicator Instatiate( IBKLoggingService loggingService )
        {
            // Declared as the typed base, so GameServerCommunicatorMock must derive from
            // TypedGameServerCommunicator for the mock branch to compile.
            TypedGameServerCommunicator serverCommunicator = null;

            if( Mock )
            {
                serverCommunicator = new GameServerCommunicatorMock( ServerUrl );
            }
            else
            {
                serverCommunicator = new TypedGameServerCommunicator( ServerUrl );
            }

            serverCommunicator.InternalLogger = loggingService.GetLogger( COMMS_LOG_PREFIX );

            return serverCommunicator;
        }

        public class ServerCommunicatorConfiguration
        {
            public string ServerAddressUrl { get; set; }
        }
    }
}
