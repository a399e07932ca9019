using System.Collections.Generic;
using BoardKings.Appsflyer.Data;
using BoardKings.Game.Communication;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace BoardKings.Appsflyer.Communication
{
    /// <summary>
    /// Server response for setting attribution data.
    /// </summary>
    public class ServerResponseSetAttributionData : BaseServerResponse
    {
        /// <summary>
        /// AppsFlyer id.
        /// </summary>
        public string AppsFlyerId { get; set; }

        /// <summary>
        /// Attribution data.
        /// </summary>
        public List<DynamicParameter> AttributionData;

        /// <summary>
        /// Determins if the installation was organic.
        /// </summary>
        public bool IsOrganic;
    }
}
