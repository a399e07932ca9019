/*
 * Request to collect the reward from the landmark named by LandmarkIdToCollectFrom.
 */
namespace BoardKings.Landmarks
{
	using BoardKings.Game.Communication;

	public class ServerRequestCollectLandmarkReward : BaseServerResourceRequest
	{
		public int LandmarkIdToCollectFrom { get; set; }
	}
}
