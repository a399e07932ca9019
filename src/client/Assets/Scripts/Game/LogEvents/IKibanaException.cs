namespace BoardKings.LogEvents {
    /// <summary>
    /// A log event reported to Kibana (as an error log line).
    /// </summary>
    public interface IKibanaException : ILogEvent {
    }
}
