/*
 * Server reply to an attack throw: the dice rolled, the landing position and tile, building
 * damage, gained resources, jail fine, score change, and quest and mission item data.
 * ThrowResultsData reads its dice results and gained resources.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Dice.Communication
{
    public class ServerResponseAttackThrowDice : BaseServerResponse, IDiceResultsServerResponse
    {
        public ServerResponseAttackThrowDice()
        {
            // DiceResults starts as an empty list, so it is null only if later assigned null.
            DiceResults = new List<byte>();
        }

        public List<BuildingUpgradeData> QuestList { get; set; }
        public BoardData OwnedBoardState { get; set; }
        public List<byte> DiceResults { get; set; }
        public int? DoubleBonusFactor { get; set; }
        public byte NewPosition { get; set; }
        public MingleTileType? LandedTileType { get; set; }
        public BuildingDamageType? BuildingDamage { get; set; }
        public BKResource GainedResources { get; set; }
        public BKResource JailFine { get; set; }
        public int BoardOwnerScoreDelta { get; set; }
        public List<int> LocalRewardPackLocations { get; set; }
        public int? MissionEnergyBalance { get; set; }
        public List<int> MissionEnergyItems { get; set; }
        public List<int> MingleMissionEnergyItems { get; set; }
        public int? NewQuestItemBalance { get; set; }
        public BKResource? EndLayoutQuestPrice { get; set; }
        public List<int> LocalQuestItemTiles { get; set; }
        public List<int> MingleQuestItemTiles { get; set; }
    }
}
