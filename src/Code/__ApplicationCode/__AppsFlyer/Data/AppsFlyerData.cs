/*
 * Plain holder for the server-processed attribution result: the organic flag, the AppsFlyer id,
 * and the attribution pairs keyed by name, which start out empty.
 */
using System.Collections.Generic;
using BoardKings.Utils;
using JetBrains.Annotations;

namespace BoardKings.Appsflyer.Data
{
    /// <summary>
    /// AppsFlyer data.
    /// </summary>
    public class AppsFlyerData
    {

        public bool IsOrganic;
        public string AppsFlyerId;
        public Dictionary<string, string> AttributionData = new Dictionary<string, string>();
    }
}
