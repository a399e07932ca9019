/*
 * Reply to auto-place: each PlaceLandmarks entry names a landmark and a building, and
 * LandmarkService writes these, the quests and the income into its models.
 */
namespace BoardKings.Landmarks
{
	using BoardKings.Economy;
	using BoardKings.Game.Communication;
	using Data;
	using Building;

	public class ServerResponseAutoPlaceLandmarks : BaseServerResponse
	{
		public PlaceLandmark[] PlaceLandmarks { get; set; }
		public BuildingUpgradeData[] NewQuests { get; set; }
		public BKResource? RoundIncome { get; set; }
		public BKResource? MaxRoundIncome { get; set; }
	}
}
