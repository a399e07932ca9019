/*
 * Connects the tutorial's network layer to a local mock server. After injection, the communicator
 * builds one TutorialMockServer and hands it to each request it creates, and each request swaps
 * its transport for a RequestResponseBusMock bound to that server. Requests therefore get the
 * tutorial's scripted responses instead of going to the address given to the base class.
 */
using BoardKings.Game.Communication;
using BoardKings.Game.ServerMock.Communicator;
using strange.extensions.injector.api;
using BoardKings.Game.ServerMock.Server;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;

namespace BoardKings.Tutorial.Server
{
    public class TutorialGameServerCommunicator : TypedGameServerCommunicator
    {
        public TutorialGameServerCommunicator(string serverBaseAddress) :
            base(serverBaseAddress)
        {
        }

        [Inject]
        public BoardKings.Game.Session.ISessionModel SessionModel { get; private set; }

        [Inject]
        public TutorialContext TutorialContext { get; private set; }

        [Inject]
        public IInjectionBinder InjectionBinder { get; private set; }

        /// <summary>
        /// Runs after the injected properties are set, which the mock server setup needs
        /// (TutorialContext, SessionModel, InjectionBinder).
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            InstantiateMockIfNull();
        }

        private IMockServer _mockServer;

        /// <summary>
        /// Keeps one mock server per communicator; a second call leaves the existing instance in
        /// place.
        /// </summary>
        private void InstantiateMockIfNull()
        {
            if (_mockServer != null)
                return;

            InstantiateMockServerForce();
        }

        private void InstantiateMockServerForce()
        {
            TutorialMockServer tutorialMockServer = new TutorialMockServer();

            // Injection happens before Initialize, so the mock server's injected members are
            // already set when it starts from the tutorial's start sequence, board data and the
            // last login response.
            InjectionBinder.injector.Inject(tutorialMockServer);

            tutorialMockServer.Initialize(TutorialContext.StartSequenceId, TutorialContext.BoardData, SessionModel.LastLoginResponse);

            this._mockServer = tutorialMockServer;
        }

        /// <summary>
        /// Every request shares _mockServer, so all calls through this communicator are answered by
        /// one mock server state.
        /// </summary>
        protected override IServerRequest CreateServerRequest(string url, System.Collections.Generic.Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
        {
            return new TutorialGameServerRequest(_mockServer, url, headers, serializedRequest, parameters);
        }
    }

    public class TutorialGameServerRequest : GameServerRequest
    {
        private readonly IMockServer _mockServer;
        public TutorialGameServerRequest(IMockServer mockServer, string url, System.Collections.Generic.Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters) :
            base(url, headers, serializedRequest, parameters)
        {
            _mockServer = mockServer;
        }

        /// <summary>
        /// Replaces the bus the base request would use with a mock bus that passes the URL, payload
        /// and headers to the mock server.
        /// </summary>
        protected override IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, System.Collections.Generic.Dictionary<string, string> headers)
        {
            return new RequestResponseBusMock(_mockServer, url, serializedRequest, headers);
        }

    }
}
