/*
 * Request to buy the landmark whose id is in LandmarkId.
 */
namespace BoardKings.Landmarks
{
	using Economy;
	using Game.Communication;

	public class ServerRequestBuyLandmark : BaseServerResourceRequest
	{
		public int LandmarkId { get; set; }
	}
}
