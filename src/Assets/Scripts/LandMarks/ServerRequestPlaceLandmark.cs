/*
 * Request to place a landmark on the building at BuildingIndex.
 */
namespace BoardKings.Landmarks
{
	using Game.Communication;

	public class ServerRequestPlaceLandmark : BaseServerRequest
	{
		public int LandmarkId { get; set; }
		public byte BuildingIndex { get; set; }
	}
}
