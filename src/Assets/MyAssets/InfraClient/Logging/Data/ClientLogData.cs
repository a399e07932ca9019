namespace MideRel.InfraClient.Logging.Data
{
	/// <summary>
	/// A log entry as sent to the infrastructure's logging service.
	/// </summary>
	public class ClientLogData
	{
		public string ErrorName { get; set; }

		public string RawData { get; set; }
	}
}
