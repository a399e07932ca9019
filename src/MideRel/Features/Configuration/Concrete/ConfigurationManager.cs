/*
 * A front for an IConfigurationSettingsData store that hands out configurable objects by generic
 * or runtime type.
 */
using System;
using MideRel.Configuration.Data;
using MideRel.Configuration.Data.Interfaces;
using MideRel.Configuration.Interfaces;
using MideRel.Utils;

namespace MideRel.Configuration.Concrete {
  public class ConfigurationManager : IConfigurationManager {
    public ConfigurationManager(IConfigurationSettingsData configurationSource) {
      ArgumentValidator.AssertNotNull(configurationSource, "configurationSource");
      ConfigurationSource = configurationSource;
    }

    public IConfigurationSettingsData ConfigurationSource { get; private set; }

    /// <summary>
    /// The generic overload skips the runtime type check because its constraint already enforces
    /// IConfigurable at compile time.
    /// </summary>
    public T GetConfiguration<T>() where T : class, IConfigurable {
      return ConfigurationSource.GetConfigurable<T>();
    }

    public object GetConfiguration(Type configurationType) {
      // Null or non-IConfigurable types return null instead of reaching the store, so callers such
      // as the injector must handle a null result.
      if(configurationType == null ||
         !BoardKings.Utils.BKReflectionUtils.IsDerivingFrom(configurationType, typeof(IConfigurable))) {
        return null;
      }

      return ConfigurationSource.GetConfigurable(configurationType);
    }
  }
}
