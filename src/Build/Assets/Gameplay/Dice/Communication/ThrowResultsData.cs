/*
 * Bundles the dice results and resource bonuses that a throw animation needs from either response
 * type into one read-only shape.
 */
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.Dice.Communication
{
    public class ThrowResultsData
    {
        public ThrowResultsData(ServerResponseDiceThrow diceThrowResponse)
            : this(
                diceThrowResponse.DiceResults, diceThrowResponse.PassbyBonuses,
                diceThrowResponse.LandedTileBonus)
        {
        }

        /// <summary>
        /// Attack throws have no pass-by bonuses, so that field is null, and the gained resources
        /// take the place of the landed tile bonus.
        /// </summary>
        public ThrowResultsData(ServerResponseAttackThrowDice attackThrowDiceResponse)
            : this(attackThrowDiceResponse.DiceResults, null,
                attackThrowDiceResponse.GainedResources)
        {
        }

        public ThrowResultsData(List<byte> diceResults, List<List<BKResource>> passbyBonuses,
            BKResource landedTileBonus)
        {
            // The lists are stored as references, so later changes to the response's lists show
            // through here.
            DiceResults = diceResults;
            PassbyBonuses = passbyBonuses;
            LandedTileBonus = landedTileBonus;
        }

        public List<byte> DiceResults { get; private set; }
        public List<List<BKResource>> PassbyBonuses { get; private set; }
        public BKResource LandedTileBonus { get; private set; }
    }
}
