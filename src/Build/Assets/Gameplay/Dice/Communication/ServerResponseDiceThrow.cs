/*
 * Server reply to a normal dice throw, read by several commands. ResponseDiceThrowCommand applies
 * its energy, news, vending machine and king data. DiceFlowCommand plays the move and copies
 * position and resources into the player model. ThrowResultsData takes its dice results and
 * bonuses. Its ToString lists only the dice results.
 */
using System.Collections.Generic;
using System.Text;
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Gatcha;
using BoardKings.LayoutGame;
using BoardKings.Player;
using BoardKings.Quests;

namespace BoardKings.Dice.Communication
{
    public class ServerResponseDiceThrow : BaseServerPlayerResourceResponse, IDiceResultsServerResponse
    {
        public ServerResponseDiceThrow()
        {
            // These two lists start empty rather than null, while the other collections start
            // null.
            DiceResults = new List<byte>();
            PassbyBonuses = new List<List<BKResource>>();
        }

        public List<byte> DiceResults { get; set; }
        public int? DoubleBonusFactor { get; set; }
        public byte NewPosition { get; set; }
        public byte? NewCopPosition { get; set; }
        public List<BasePlayer> RevengeList { get; set; }
        public BuildingType LandedBuilding { get; set; }

        /// <summary>
        /// A list of resource lists, passed unchanged into ThrowResultsData.
        /// </summary>
        public List<List<BKResource>> PassbyBonuses { get; set; }
        public BKResource LandedTileBonus { get; set; }
        public BKResource AvailableJailFine { get; set; }

        public List<BaseGatchaData> VendingMachineBoxes { get; set; }
        public long TicksToNextVendingMachineRefresh { get; set; }
        public string VendingMachineId { get; set; }
        public bool IsFirstBoxPriceAllowed { get; set; }
        public BKResource FirstBoxPrice { get; set; }

        public MinglePlayer CarrotKingPlayer { get; set; }
        public int RollsToUnlockKing { get; set; }
        public byte[] CarrotKingSkins { get; set; }

        public int BoardOwnerScoreDelta { get; set; }

        /// <summary>
        /// When true, DiceFlowCommand skips the dice animation and ResponseDiceThrowCommand does
        /// not reset the energy timer.
        /// </summary>
        public bool IsDicelessMove { get; set; }
        public BuildingUpgradeData[] NewQuests { get; set; }
        public LandingQuest LandingQuest;
        /// <summary>
        /// A non-null card makes DiceFlowCommand start the card flow once the dice flow ends.
        /// </summary>
        public CardData Card;
        public BasePlayer RandomDestination;

        public LayoutGameOperation LayoutGameOperation { get; set; }
        public int NumberOfCompletedMiniGames { get; set; }
        public List<int> LocalRewardPackLocations { get; set; }
        public int? MissionEnergyBalance { get; set; }
        public List<int> MissionEnergyItems { get; set; }
        public int? NewQuestItemBalance { get; set; }
        public BKResource? EndLayoutQuestPrice { get; set; }
        public List<int> LocalQuestItemTiles { get; set; }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("Results:");

            // The null check is needed because the setter can replace the initial list with null.
            // Example: results 3 and 5 give "Results:[3] [5] ", with a trailing space.
            if (DiceResults != null)
            {
                foreach (byte item in DiceResults)
                {
                    stringBuilder.Append("[" + item + "] ");
                }
            }

            return stringBuilder.ToString();
        }
    }
}
