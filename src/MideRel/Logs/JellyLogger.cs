namespace MideRel.Logs {
  /// <summary>
  /// The framework's static log: messages at or above MinLogLevel go to InternalLogger
  /// (a UnityLogger unless one is set).
  /// </summary>
  public static class JellyLogger {
    private static IJellyLogger _internalLogger;

    public static LogLevelType MinLogLevel { get; set; }

    public static IJellyLogger InternalLogger {
      get {
        if(_internalLogger == null) {
          _internalLogger = new UnityLogger();
        }
        return _internalLogger;
      }
      set { _internalLogger = value; }
    }

    public static void Log(string message, LogLevelType logLevel = LogLevelType.Log, params object[] parameters) {
      if(logLevel < MinLogLevel) {
        return;
      }
      InternalLogger.Log(message, logLevel, parameters);
    }
  }
}
