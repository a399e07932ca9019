/*
 * Upgrade request payload: the building index and whether premium currency is allowed.
 */
namespace BoardKings.Building
{
	using BoardKings.Game.Communication;

	public class ServerRequestBuildingUpgrade : BaseServerRequest
	{
		public byte BuildingIndexToUpgrade; 

		public bool AllowUsingPremium;
	}
}
