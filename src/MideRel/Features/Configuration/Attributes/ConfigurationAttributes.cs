using System;

namespace MideRel.Configuration.Attributes {
  /// <summary>
  /// Marks class as should be ignored by automatic configuration refresh.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ConfigurationIgnoreAttribute : Attribute { }

  /// <summary>
  /// Marks property that should be injected with the configuration by ConfigurationLocator.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class ConfigurationInjectAttribute : Attribute { }
}
