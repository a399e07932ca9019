/*
 * Request to take a landmark off the building at BuildingIndex, on a resource-carrying base.
 */
namespace BoardKings.Landmarks
{
	using Economy;
	using Game.Communication;
	using Building;

	public class ServerRequestRemoveLandmark : BaseServerResourceRequest
	{
		public int LandmarkId { get; set; }
		public byte BuildingIndex { get; set; }
	}
}
