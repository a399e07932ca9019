using BoardKings.Game.Communication;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace BoardKings.Appsflyer.Communication
{
    /// <summary>
    /// Server request for setting attribution data.
    /// </summary>
    public class ServerRequestSetAttributionData : BaseServerRequest
    {
        /// <summary>
        /// Appsflyer id.
        /// </summary>
        public string AppsFlyerId { get; set; }

        /// <summary>
        /// Attribution data.
        /// </summary>
        public string RawAttributionData { get; set; }
    }
}
