/*
 * Request payload that starts quick recovery for a building index.
 */
namespace BoardKings.Building.Communication
{
	using BoardKings.Game.Communication;

	public class ServerRequestStartQuickRecovery : BaseServerRequest
	{
		public short BuildingIndexToUpgrade { get; set; }
	}
}
