namespace MideRel.Configuration.Interfaces {
  /// <summary>
  /// Marks a configuration settings class that the ConfigurationManager creates, serializes and hands out.
  /// </summary>
  public interface IConfigurable {
  }
}
