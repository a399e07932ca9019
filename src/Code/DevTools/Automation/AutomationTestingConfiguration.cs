using MideRel.Configuration.Interfaces;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace BoardKings.Automation
{
    /// <summary>
    /// Represents the automation testing configuration
    /// </summary>
    [UsedImplicitly]
    public class AutomationTestingConfiguration : IConfigurable
    {

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; set; }


        /// <summary>
        /// Gets or sets the server address.
        /// </summary>
        /// <value>
        /// The server address.
        /// </value>
        public string ServerAddress { get; set; }


        /// <summary>
        /// Gets or sets the server port.
        /// </summary>
        /// <value>
        /// The server port.
        /// </value>
        public string ServerPort { get; set; }

        /// <summary>
        /// Gets or sets the server URI template.
        /// </summary>
        /// <value>
        /// The server URI template.
        /// </value>
        public string ServerUriTemplate { get; set; }

        #endregion
    }
}
