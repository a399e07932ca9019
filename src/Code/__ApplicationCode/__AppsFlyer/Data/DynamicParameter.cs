using JetBrains.Annotations;
using Newtonsoft.Json;

namespace BoardKings.Appsflyer.Data
{
    /// <summary>
    /// Dynamic Parameter for DynamicDeepLink
    /// </summary>
    public class DynamicParameter
    {
        /// <summary>
        /// Deep link name.
        /// </summary>
        public string Name;

        /// <summary>
        /// Value of the dynamic parameter.
        /// </summary>
        public string Value;
    }
}
