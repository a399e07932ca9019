/*
 * MonoBehaviour that connects to a Socket.IO automation server at start and answers each "Query"
 * event. It parses the JSON into a QueryRequest, runs it through QueryEngine and emits the JSON
 * response as "QueryResponse". The connection is closed when the component is destroyed.
 * Subclasses can override Start and use the protected engine, for example to register extended
 * handlers.
 */
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using JaldeLia.TestingAutomation.Queries;
using LitJson;
using UnityEngine;

namespace JaldeLia.TestingAutomation
{
    public class TestingAutomationConnector : MonoBehaviour
    {
        private const string AUTOMATION_SERVER_URI_TEMPLATE = "http://{0}/socket.io/";

        private SocketManager _manager;

        [SerializeField]
        private string _automationServerAddress = "192.168.11.156:9092";

        protected QueryEngine _queryEngine = new QueryEngine();

        public string AutomationServerAddress
        {
            get { return _automationServerAddress; }
            set { _automationServerAddress = value; }
        }

        protected virtual void Start()
        {
            string server = string.Format(AUTOMATION_SERVER_URI_TEMPLATE, _automationServerAddress);

            Debug.Log(string.Format("Connecting to testing automation server ({0})...", server));

            // AutoConnect is off so the "Query" handler is attached before Open starts the
            // connection.
            _manager = new SocketManager(new System.Uri(server), new SocketOptions() {AutoConnect = false, QueryParamsOnlyForHandshake = false});
            _manager.Socket.On("Query", OnQueryReceived);
            _manager.Open();

            _manager.Socket.Emit("OnConnect");
        }

        private void OnConnected(Socket socket, Packet packet, params object[] objs)
        {
           
        }

        private void OnQueryReceived(Socket socket, Packet packet, params object[] objs)
        {
            // The first event argument must be the JSON request string; the response goes back on
            // the same socket.
            var jsonQuery = (string) objs[0];

            var queryRequest = JsonMapper.ToObject<QueryRequest>(jsonQuery);

            QueryResponse queryResponse = _queryEngine.Query(queryRequest);

            string jsonQueryResponse = JsonMapper.ToJson(queryResponse);
            _manager.Socket.Emit("QueryResponse", jsonQueryResponse);
        }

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
