/*
 * Reply to placing one landmark, with nullable round and maximum income, the landmark's next
 * collection time and interval, and any new quests.
 */
namespace BoardKings.Landmarks
{
	using BoardKings.Economy;
	using BoardKings.Game.Communication;
	using Building;

	public class ServerResponsePlaceLandmark : BaseServerResponse
	{
		public BKResource? RoundIncome { get; set; }
		public BKResource? MaxRoundIncome { get; set; }
		public long? NextCollectionUnixTimestamp { get; set; }
		public int CollectionIntervalInSeconds { get; set; }
		public BuildingUpgradeData[] NewQuests { get; set; }
	}
}
