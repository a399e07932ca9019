namespace MideRel.InfraClient.Logging
{
	/// <summary>
	/// Severity of a log sent to the infrastructure's logging service, from the least severe.
	/// </summary>
	public enum LoggingLevelType
	{
		None,
		Debug,
		Log,
		Warn,
		Error,
		Exception,
		Fatal
	}
}
