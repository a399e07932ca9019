/*
 * Fills properties of an object with configuration objects fetched from an IConfigurationManager.
 * Inject reflects over the target's public instance properties, picks those marked with
 * ConfigurationInjectAttribute, looks up a configuration by each property's declared type and
 * assigns it through the setter. An unwritable property or a missing configuration throws, which
 * aborts the loop and leaves any properties handled earlier already assigned.
 */
using System;
using System.Reflection;
using MideRel.Configuration.Attributes;
using MideRel.Configuration.Interfaces;
using MideRel.Ioc;
using MideRel.Utils;

namespace MideRel.Configuration.Concrete {
  public class ConfigurationInjector : IPropertyInjector {
    private const string UNABLE_TO_CREATE_WRONG_CONFIGURATION_FORMAT =
      "Configuration injection was requested for non settable property {0} in class {1}";
    private const string UNABLE_TO_CREATE_NO_CONFIGURATION_FORMAT =
      "Unable to inject configuration of type {0} to calss {1} on property {2}";

    private readonly IConfigurationManager _configurationSource;

    public ConfigurationInjector(IConfigurationManager configurationSource) {
      ArgumentValidator.AssertNotNull(configurationSource, "configurationSource");
      _configurationSource = configurationSource;
    }

    public void Inject(object injectionTarget) {
      // A null target is ignored silently rather than treated as an error.
      if(injectionTarget == null || _configurationSource == null) {
        return;
      }

      Type targetType = injectionTarget.GetType();
      PropertyInfo[] propertyInfos = targetType.GetProperties(BindingFlags.Public |
                                                              BindingFlags.Instance);
      foreach(var propertyInfo in propertyInfos) {
        object[] attributes = propertyInfo.GetCustomAttributes(
            typeof(ConfigurationInjectAttribute), false);
        if(attributes.Length <= 0) {
          continue;
        }

        // Find suitable setter and make sure that property is writable.
        MethodInfo setterMethodInfo = null;
        if(propertyInfo.CanWrite) {
          // The public setter is tried first, so a property with a private setter still qualifies
          // through the non-public fallback.
          setterMethodInfo = propertyInfo.GetSetMethod() ?? propertyInfo.GetSetMethod(true);
        }
        if(setterMethodInfo == null) {
          throw new InvalidOperationException(string.Format(UNABLE_TO_CREATE_WRONG_CONFIGURATION_FORMAT,
              propertyInfo.Name, targetType.FullName));
        }

        // Locate configuration and inject it via setter
        object configurationValue = _configurationSource.GetConfiguration(propertyInfo.PropertyType);
        // Null also covers a property type that does not implement IConfigurable, because
        // ConfigurationManager returns null for such types instead of failing.
        if(configurationValue == null) {
          throw new InvalidOperationException(string.Format(UNABLE_TO_CREATE_NO_CONFIGURATION_FORMAT,
              propertyInfo.PropertyType.FullName, targetType.FullName, propertyInfo.Name));
        }

        setterMethodInfo.Invoke(injectionTarget, new[] { configurationValue });
      }
    }
  }
}
