/*
 * Holds the Facebook app id as configuration, and applying another configuration changes nothing.
 */
using MideRel.Configuration.Interfaces;

namespace MideRel.FacebookAdvanced.Configuration
{
    public class FacebookConfiguration : IConfigurable, IConfigurableApplier
    {
        public string AppId { get; set; }

        public void ApplyConfiguration(IConfigurable configurable)
        {
        }
    }
}
