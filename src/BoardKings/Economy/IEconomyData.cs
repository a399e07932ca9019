/*
 * Read-only tuning values for the game economy: step cost, pass-by and landing bonuses, energy
 * refill, mingle-board percentages, jail fines, gatcha slots, themes and scoring.
 */
using BoardKings.Board.Data;

namespace BoardKings.Economy
{
    public interface IEconomyData
    {
        BKResource BaseStep { get; }
        int BasePassByBonus { get; }
        int BaseLandBonus { get; }
        float PassByAdditionPerUpgrade { get; }
        float LandAdditionPerUpgrade { get; }
        int KeysIncomeByGoTile { get; }
        /// <summary>
        /// This is the only member in the interface with a setter, so code outside the
        /// implementation can change this value after the data is loaded.
        /// </summary>
        int KeysIncomeByLandingOnGoTile { get; set; }
        float EnergyRefillTickDurationInSeconds { get; }
        int MaxPlayerEnergy { get; }
        /// <summary>
        /// Typed as byte, so the value ranges from 0 to 255.
        /// </summary>
        byte MingleDestroyAmount { get; }
        float MingleDamagePercent { get; }
        float MingleTakeOverPercent { get; }
        float MingleCashPercent { get; }
        float MingleKeysPercent { get; }
        int MingleCashTileIncome { get; }
        int MingleKeyTileIncome { get; }
        int MingleDamageBonus { get; }
        /// <summary>
        /// Also a byte, so it is limited to 0 to 255.
        /// </summary>
        byte MingleDestroyByDamageFactor { get; }
        float RemoteBoardKeyStealPercent { get; }
        float SimulationBuildingAmountBuyPerSession { get; }
        float SimulationBuildingPriceVariationPercent { get; }
        BKResource StartingJailFine { get; }
        /// <summary>
        /// A per-roll ratio that applies to StartingJailFine.
        /// </summary>
        float JailFineReductionRatioForEachRoll { get; }
        int GatchaSlots { get; }
        int GatchaSlotDepth { get; }
        int ThemeCount { get; }
        int BaseBuildingScore { get; }
        int RollsToUnlockSteal { get; }
    }
}
