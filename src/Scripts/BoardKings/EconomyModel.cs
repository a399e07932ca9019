/*
 * Wraps the IEconomyData given to Initialize and exposes it through read-only forwarding
 * properties. It adds two calculations: cash for landing on a building, and score for a building
 * level. Each getter reads the wrapped object on every call, so Initialize must come first and
 * later changes show through. KeysIncomeByLandingOnGoTile alone is settable: an assigned value
 * overrides the wrapped setting.
 */
using BoardKings.Player;
using UnityEngine;
using BoardKings.Building;

namespace BoardKings.Economy
{
    public class EconomyModel : IEconomyData, IEconomyModel
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        /// <summary>
        /// Null until Initialize runs, so reading any property before that throws
        /// NullReferenceException.
        /// </summary>
        private IEconomyData _economy;

        public void Initialize(IEconomyData economyData)
        {
            _economy = economyData;
        }

        /// <summary>
        /// Returns zero for level 0 or below, for damaged buildings, and for types that are neither
        /// house nor dependency. Otherwise cash = floor(BaseLandBonus * (1 + (level - 1) *
        /// LandAdditionPerUpgrade)), so base 100, level 3 and 0.5 give 200. Only Cash is set.
        /// </summary>
        public BKResource GetLandCashBonus(BuildingData buildingData)
        {
            if (buildingData.Level <= 0 || buildingData.IsDamaged ||
               (!BuildingUtils.IsHouse(buildingData.Type) && !BuildingUtils.IsDependency(buildingData.Type)))
            {
                return default(BKResource);
            }

            return new BKResource
            {
                Cash = Mathf.FloorToInt(_economy.BaseLandBonus * (1.0f + (buildingData.Level - 1) *
                                             _economy.LandAdditionPerUpgrade))
            };
        }

        /// <summary>
        /// Linear in level: score 10 at level 4 gives 40, and a negative level gives a negative
        /// score.
        /// </summary>
        public int GetScoreGainedBySingleBuilding(int buildingLevel)
        {
            return BaseBuildingScore * buildingLevel;
        }

        /// <summary>
        /// BKResource is a struct, so callers receive a copy.
        /// </summary>
        public BKResource BaseStep
        {
            get
            {
                return _economy.BaseStep;
            }
        }

        public int BasePassByBonus
        {
            get
            {
                return _economy.BasePassByBonus;
            }
        }

        public int BaseLandBonus
        {
            get
            {
                return _economy.BaseLandBonus;
            }
        }

        public float PassByAdditionPerUpgrade
        {
            get
            {
                return _economy.PassByAdditionPerUpgrade;
            }
        }

        public float LandAdditionPerUpgrade
        {
            get
            {
                return _economy.LandAdditionPerUpgrade;
            }
        }

        public int KeysIncomeByGoTile
        {
            get
            {
                return _economy.KeysIncomeByGoTile;
            }
        }

        /// <summary>
        /// Null means no override; once it is set, the property offers no way back to null.
        /// </summary>
        private int? _keysIncomeByLandingOnGoTile;

        public int KeysIncomeByLandingOnGoTile
        {
            get
            {
                return _keysIncomeByLandingOnGoTile ?? _economy.KeysIncomeByLandingOnGoTile;
            }
            set
            {
                _keysIncomeByLandingOnGoTile = value;
            }
        }

        public float EnergyRefillTickDurationInSeconds
        {
            get
            {
                return _economy.EnergyRefillTickDurationInSeconds;
            }
        }

        public int MaxPlayerEnergy
        {
            get
            {
                return _economy.MaxPlayerEnergy;
            }
        }

        public float MingleDamagePercent
        {
            get
            {
                return _economy.MingleDamagePercent;
            }
        }

        public float MingleTakeOverPercent
        {
            get
            {
                return _economy.MingleTakeOverPercent;
            }
        }

        public float MingleCashPercent
        {
            get
            {
                return _economy.MingleCashPercent;
            }
        }

        public float MingleKeysPercent
        {
            get
            {
                return _economy.MingleKeysPercent;
            }
        }

        public int MingleCashTileIncome
        {
            get
            {
                return _economy.MingleCashTileIncome;
            }
        }

        public int MingleKeyTileIncome
        {
            get
            {
                return _economy.MingleKeyTileIncome;
            }
        }

        public int MingleDamageBonus
        {
            get
            {
                return _economy.MingleDamageBonus;
            }
        }

        public byte MingleDestroyByDamageFactor
        {
            get
            {
                return _economy.MingleDestroyByDamageFactor;
            }
        }

        public float RemoteBoardKeyStealPercent
        {
            get
            {
                return _economy.RemoteBoardKeyStealPercent;
            }
        }

        public float SimulationBuildingAmountBuyPerSession
        {
            get
            {
                return _economy.SimulationBuildingAmountBuyPerSession;
            }
        }

        public float SimulationBuildingPriceVariationPercent
        {
            get
            {
                return _economy.SimulationBuildingPriceVariationPercent;
            }
        }

        public BKResource StartingJailFine
        {
            get
            {
                return _economy.StartingJailFine;
            }
        }

        public float JailFineReductionRatioForEachRoll
        {
            get
            {
                return _economy.JailFineReductionRatioForEachRoll;
            }
        }

        public int GatchaSlots
        {
            get
            {
                return _economy.GatchaSlots;
            }
        }

        public int GatchaSlotDepth
        {
            get
            {
                return _economy.GatchaSlotDepth;
            }
        }

        public int ThemeCount
        {
            get
            {
                return _economy.ThemeCount;
            }
        }

        public byte MingleDestroyAmount
        {
            get
            {
                return _economy.MingleDestroyAmount;
            }
        }

        public int BaseBuildingScore
        {
            get
            {
                return _economy.BaseBuildingScore;
            }
        }

        public int RollsToUnlockSteal
        {
            get
            {
                return _economy.RollsToUnlockSteal;
            }
        }
    }
}
