/*
 * Server reply to selecting an upgrade perk, extending the shared player-resource response with
 * board, quest, shop, energy, police and level-up fields. Many members are nullable or references
 * and are treated as optional by the response command, which applies values such as CopCapacity,
 * NewCopPositions and UpgradedBuildingIndex only when present, while TargetLevel and Score are
 * applied on every OK reply.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Board.Data;
using BoardKings.GUI.LevelUp;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using BoardKings.Shop;

namespace BoardKings.LevelUp.Communication
{
    public class ServerResponseSelectUpgradePerk : BaseServerPlayerResourceResponse
    {
        public BoardData BoardExpansionState { get; set; }
        /// <summary>
        /// A byte tile index; when set, the player is moved there and the board expansion receives
        /// it.
        /// </summary>
        public byte? NewPlayerTilePosition { get; set; }
        public List<BuildingUpgradeData> NewQuests { get; set; }
        public int PLevel { get; set; }
        public BuildingData NewBuildingData { get; set; }
        public PremiumShopData CurrentPremiumShop { get; set; }
        public int? UpgradedBuildingIndex { get; set; }
        public List<byte> NewCopPositions { get; set; }
        public int? MaxEnergy { get; set; }
        public EnergySettings CurrentEnergySettings { get; set; }
        public int? CopCapacity { get; set; }
        public int? PiggyBankLandCoinsCapacity { get; set; }
        public int? TownHallGemsCapacity { get; set; }
        public int Score { get; set; }
        public int? CopOfferPrice { get; set; }
        public List<int> LocalQuestItemTiles { get; set; }
        public int TargetLevel { get; set; }
        public BunniesVisualSettings BunniesVisualSettings { get; set; }
        public List<int> MissionEnergyItems { get; set; }
        public int? NextLayoutAtLevel { get; set; }
        public string LevelUpRewardPackStyleId { get; set; }
    }
}
