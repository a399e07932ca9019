using System;
using UnityEngine;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using MideRel.Extensions;
using JaldeLia.TestingAutomation.Queries;
using LitJson;

namespace  BoardKings.Automation
{
    /// <summary>
    /// Connector class that interacts with the Board Kings Testing Automation Server
    /// 
    /// NOTE: Must be attached to testing automation gameobject
    /// </summary>
    public class BKTestingAutomationConnector : MonoBehaviour
    {

        #region Private members

        // Local connection to socket.io server
        private SocketManager _manager;

        // Connection info
        private string _automationServerAddress;
        private string _automationServerPort;
        private string _automationServerUriTemplate;

        // Allows for the socket connection to communicate on it's own namespace (if other socket connections are utilized)
        [SerializeField]
        private string _namespace = string.Empty;

        // The current socket connection depending on whether the namespace has been specified
        private Socket CurrentSocket
        {
            get 
            { 
                if (String.IsNullOrEmpty(_namespace)) { return _manager.Socket; }
                return _manager.GetSocket(_namespace);
            }
        }

        // The query engine
        private readonly QueryEngine _queryEngine = new QueryEngine();

        #endregion

        /// <summary>
        /// Initializes the testing automation connector with the provided configuration
        /// </summary>
        /// <param name="configuration">The testing automation configuration to construct with</param>
        public void Initialize(AutomationTestingConfiguration configuration)
        {
            // If automation configuration isn't turned on, out
            if(!configuration.IsEnabled)
            {
                Destroy(gameObject);
                return;
            }

            InitializeConnectionInfo(configuration.ServerAddress, configuration.ServerPort, configuration.ServerUriTemplate);
            DontDestroyOnLoad(this);
            SetupConnection();
            SetupExtendedQueries();
        }

        /// <summary>
        /// Initializes the serve connection information
        /// </summary>
        /// <param name="serverAddress">The connection's address</param>
        /// <param name="serverPort">The connects port</param>
        /// <param name="uriTemplate">The server's URI template outlining where to connect to based on the supplied server address and port.</param>
        private void InitializeConnectionInfo(string serverAddress, string serverPort, string uriTemplate)
        {
            _automationServerAddress = serverAddress;
            _automationServerPort = serverPort;
            _automationServerUriTemplate = uriTemplate;
        }

        /// <summary>
        /// Sets up the connection to the socket.io server
        /// </summary>
        private void SetupConnection()
        {
            // Create the Uri to the server
            var uriTemplate = _automationServerUriTemplate;
            var uriString = string.Format(uriTemplate, _automationServerAddress, _automationServerPort);

            Debug.Log("Connecting to testing automation server: " + _automationServerAddress + ":" + _automationServerPort);

            // Create the connection to the socket.io server
            _manager = new SocketManager(new Uri(uriString), new SocketOptions { AutoConnect = false, ReconnectionAttempts = 10});

            CurrentSocket.On("connect", OnConnect);
            CurrentSocket.On("Query", OnQueryReceived);

            // Open the connection to the manager
            _manager.Open();
        }

        /// <summary>
        /// Invoked upon successfully connecting
        /// </summary>
        /// <param name="socket"></param>
        /// <param name="packet"></param>
        /// <param name="objs"></param>
        private void OnConnect(Socket socket, Packet packet, params object[] objs)
        {
            CurrentSocket.Emit("OnConnect");
        }


        /// <summary>
        /// Invoked when the server makes a query
        /// </summary>
        /// <param name="socket">The socket.io socket</param>
        /// <param name="packet">The json formatted request</param>
        /// <param name="objs">The arguments for the connection</param>
        private void OnQueryReceived(Socket socket, Packet packet, params object[] objs)
        {
            // The last argument holds the request as json
            var requestAsObject = objs[objs.Length - 1];

            // Convert the json into a proper QueryRequest
            var requestAsJson = (string)requestAsObject;
            var query = JsonMapper.ToObject<QueryRequest>(requestAsJson);
            var queryResponse = _queryEngine.Query(query);

            // Send the query back to the server
            var responseAsJson = JsonMapper.ToJson(queryResponse);
            CurrentSocket.Emit("QueryResponse", responseAsJson);
        }

        private void SetupExtendedQueries()
        {
            _queryEngine.RegisterExtendedQueryHandler(new ExtendedQueries.ExtendedQuerySelectAvatarHandler());
        }


        /// <summary>
        /// Clean up socket connections
        /// </summary>
        private void OnDestroy()
        {
            if (_manager == null)
            {
                return;
            }

            _manager.Close();
        }

    }
}
