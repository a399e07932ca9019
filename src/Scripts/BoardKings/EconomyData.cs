/*
 * Serializable container of economy tuning values, with one auto-property per setting and no
 * logic. EconomyModel.Initialize accepts such an IEconomyData and forwards its values.
 */
using System;

namespace BoardKings.Economy
{
    [Serializable]
    public class EconomyData : IEconomyData
    {
        /// <summary>
        /// BaseStep and StartingJailFine are full BKResource values, while the bonuses are plain
        /// numbers.
        /// </summary>
        public BKResource BaseStep { get; set; }

        public int BasePassByBonus { get; set; }

        public int BaseLandBonus { get; set; }

        public float PassByAdditionPerUpgrade { get; set; }

        /// <summary>
        /// EconomyModel.GetLandCashBonus multiplies this factor by each level above 1, so 0.5 adds
        /// half the base per level.
        /// </summary>
        public float LandAdditionPerUpgrade { get; set; }

        public int KeysIncomeByGoTile { get; set; }

        public int KeysIncomeByLandingOnGoTile { get; set; }

        public float EnergyRefillTickDurationInSeconds { get; set; }

        public int MaxPlayerEnergy { get; set; }

        public byte MingleDestroyAmount { get; set; }

        public float MingleDamagePercent { get; set; }

        public float MingleTakeOverPercent { get; set; }

        public float MingleCashPercent { get; set; }

        public float MingleKeysPercent { get; set; }

        public int MingleCashTileIncome { get; set; }

        public int MingleKeyTileIncome { get; set; }

        public int MingleDamageBonus { get; set; }

        public byte MingleDestroyByDamageFactor { get; set; }

        public float RemoteBoardKeyStealPercent { get; set; }

        public float SimulationBuildingAmountBuyPerSession { get; set; }

        public float SimulationBuildingPriceVariationPercent { get; set; }

        public BKResource StartingJailFine { get; set; }

        public float JailFineReductionRatioForEachRoll  { get; set; }

        public int GatchaSlots { get; set; }

        public int GatchaSlotDepth { get; set; }

        public int ThemeCount { get; set; }

        public int AvatarsPerThemeCount { get; set; }

        public int DicePerThemeCount { get; set; }

        public int BaseBuildingScore { get; set; }

        public int RollsToUnlockSteal { get; set; }
    }
}
