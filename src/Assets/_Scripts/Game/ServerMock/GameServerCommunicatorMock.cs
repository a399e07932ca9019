/*
 * Replaces the network transport of the typed game server communicator with an in-process mock
 * server. Each request the base class creates is a nested mock request whose bus is a
 * RequestResponseBusMock holding the mock server, so serialized requests are answered on the
 * device. The mock server is built once after injection and receives injections from the same
 * binder before any request can use it.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Server;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using strange.extensions.injector.api;

namespace BoardKings.Game.ServerMock.Communicator
{
    /// <summary>
    /// The communicator chosen by BKServerConfiguration.Mock: every request is answered by the client's own MockServer
    /// (see RequestResponseBusMock) instead of the network.
    /// </summary>
    public class GameServerCommunicatorMock : TypedGameServerCommunicator
    {
        /// <summary>
        /// Stays null until Initialize runs, and each request created afterwards captures it.
        /// </summary>
        private IMockServer _mockServer;

        public GameServerCommunicatorMock(string serverBaseAddress)
            : base(serverBaseAddress)
        {
        }

        [Inject]
        public IInjectionBinder InjectionBinder { get; private set; }

        /// <summary>
        /// Runs after the injector has set InjectionBinder, so the binder is available here.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            var mockServer = new MockServer();
            // Fills the mock server's [Inject] members, such as its own InjectionBinder, which its
            // sticker book and mission answers resolve models from.
            InjectionBinder.injector.Inject(mockServer);
            _mockServer = mockServer;
        }

        protected override IServerRequest CreateServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
        {
            return new MockGameServerRequest(_mockServer, url, headers, serializedRequest, parameters);
        }

        /// <summary>
        /// Overrides only the choice of bus. The URL, headers, body and parameters pass to the base
        /// request unchanged.
        /// </summary>
        private class MockGameServerRequest : GameServerRequest
        {
            private readonly IMockServer _mockServer;

            public MockGameServerRequest(IMockServer mockServer, string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
                : base(url, headers, serializedRequest, parameters)
            {
                _mockServer = mockServer;
            }

            protected override IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, Dictionary<string, string> headers)
            {
                // The mock bus receives the same URL, body and headers that a network bus would
                // have received.
                return new RequestResponseBusMock(_mockServer, url, serializedRequest, headers);
            }
        }
    }
}
