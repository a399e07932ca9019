/*
 * Plain settable holder for a player's device, third-party and Facebook identifiers.
 */
namespace BoardKings.Player
{
	public class PlayerIdentifierData
	{
		public string UniqueDeviceId { get; set; }

		public string ThirdPartyId { get; set; }
		
		public string FacebookId { get; set; }
		
		public PlayerIdentifierData()
		{
		}
	}
}
