/*
 * Reply to a quick-recovery start, holding the start timestamp when set.
 */
namespace BoardKings.Building.Communication
{
	using BoardKings.Game.Communication;

	public class ServerResponseStartQuickRecovery : BaseServerResponse
	{
		public long? QuickRecoveryStartedTimeStamp { get; set; }
	}
}
