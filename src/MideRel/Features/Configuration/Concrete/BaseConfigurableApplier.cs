using MideRel.Configuration.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.Configuration.Concrete {
  /// <summary>
  /// Helper `IConfigurableApplier` base class, casts `IConfigurable` to specailized type and delegates handling.
  /// </summary>
  /// <typeparam name="T">Desirable 'IConfigurable' type.</typeparam>
  public abstract class BaseConfigurableApplier<T> : IConfigurableApplier where T : class, IConfigurable {
    /// <summary>
    /// Apply implementation.
    /// </summary>
    /// <param name="configurable">Configurable to apply.</param>
    public abstract void ApplyConfiguration(T configurable);

    /// <summary>
    /// Applys configuration from the provided source.
    /// </summary>
    /// <param name="configurable">Configurable source to read configuration data from.</param>
    public void ApplyConfiguration(IConfigurable configurable) {
      ArgumentValidator.AssertNotNull(configurable, "configurable");

      T castedConfiguration = configurable as T;
      if(castedConfiguration == null) {
        Debug.LogError(string.Format(
            "Unable to cast provided configurable to desirable configurable type {0}", typeof(T)));
        return;
      }

      ApplyConfiguration(castedConfiguration);
    }
  }
}
