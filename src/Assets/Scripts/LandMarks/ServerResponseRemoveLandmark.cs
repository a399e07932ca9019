/*
 * Reply to removing a landmark, with updated round and maximum income and any new quests, beside
 * the base response's player resources.
 */
namespace BoardKings.Landmarks
{
	using Economy;
	using BoardKings.Game.Communication;
	using BoardKings.Building;

	public class ServerResponseRemoveLandmark : BaseServerPlayerResourceResponse
	{
		public BKResource? RoundIncome { get; set; }
		public BKResource? MaxRoundIncome { get; set; }
		public BuildingUpgradeData[] NewQuests { get; set; }
	}
}
