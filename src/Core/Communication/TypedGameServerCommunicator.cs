/*
 * Server communicator that turns response JSON into typed objects through Json.NET and lets the
 * payload name concrete derived types. Every response goes through one type binder, which is built
 * on first use and reused afterwards. Subclasses can supply a different binder by overriding the
 * factory method.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.Communication
{
    public class TypedGameServerCommunicator : GameServerCommunicator
    {
        private SerializationBinder _cachedSerializationBinder;

        protected SerializationBinder CachedSerializationBinder
        {
            get
            {
                if( _cachedSerializationBinder == null )
                {
                    _cachedSerializationBinder = InstantiateJsonDeserializationBinder();
                }

                return _cachedSerializationBinder;
            }
        }

        public TypedGameServerCommunicator( string serverBaseAddress )
            : base( serverBaseAddress, null )
        {
        }

        /// <summary>
        /// TypeNameHandling.Auto reads type names written in the JSON where the declared type
        /// differs, so derived classes can be restored. The cached binder decides which local type
        /// each name maps to. A new settings object is built per call, but the binder inside it is
        /// shared.
        /// </summary>
        protected override TResponse DeserializeResponse<TResponse>( string responseData )
        {
            TResponse response = JsonConvert.DeserializeObject<TResponse>( responseData, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Binder = CachedSerializationBinder,
            } );

            return response;
        }

        protected virtual SerializationBinder InstantiateJsonDeserializationBinder()
        {
            // NOTE: AssemblyIgnoringTypedBinder is REQUIRED since some derived classes
            //       will only be defined in the Client and not in the Server
            var binder = new AssemblyIgnoringTypedBinder( false );

            // Type names under the first namespace prefix are registered for translation to the
            // second, so those news types resolve to the classes named there.
            string targetNamespace = "CommonObjects.Player.Data.News.";
            string translatedNamespace = "DataObjects.Player.Data.News.";
            binder.RegisterNamespaceTranslation( targetNamespace, translatedNamespace );

            return binder;
        }
    }
}
