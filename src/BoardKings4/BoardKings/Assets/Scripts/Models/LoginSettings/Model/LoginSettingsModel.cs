/*
 * Wraps the login settings data and derives gameplay values from it. Initialize must run before
 * any getter, because most of them dereference LoginSettings. Initialize also signals listeners
 * once every value is in place. Level-indexed lookups clamp high levels to the last entry.
 * Building bonuses come from a linear formula while the PreProgressionChanges flag is on, and from
 * a keyed pass-by table otherwise. The timing helpers combine server time or player energy state
 * with configured intervals.
 */
namespace BoardKings.LoginSettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BoardKings.Economy;
    using BoardKings.Game.FeatureFlags;
    using BoardKings.Player;
    using BoardKings.Timing;
    using strange.extensions.signal.impl;
    using UnityEngine;

    public class LoginSettingsModel : ILoginSettingsModel
    {
        /// <summary>
        /// Pass-by table key: level, then the 1-based building position. For example, level 2 with
        /// buildingIndex 0 becomes "L2P1".
        /// </summary>
        private const string PASSBY_KEY_FORMAT = "L{0}P{1}";

        /// <summary>
        /// Passed as buildingIndex, so the special building's key ends in P9 after the increment.
        /// </summary>
        private const int SPECIAL_BUILDING_POSITION = 8;

        [Inject]
        public IPlayerModel PlayerModel { get; private set; }
        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }
        [Inject]
        public IFeatureFlagsModel FeatureFlagsModel { get; set; }

        public ILoginSettingsData LoginSettings { get; private set; }
        
        public int MaxTilesCount { get; private set; }

        public Signal LoginSettingsReadySignal { get; private set; }

        public Boolean IsInitialized { get; private set; }

        public Dictionary<string, BKResource> PassByBonuses { get; private set; } 

        public LoginSettingsModel()
        {
            LoginSettingsReadySignal = new Signal();
        }

        /// <summary>
        /// LoginSettings is assigned before GetMaxExpansionTiles, which reads it. All fields are
        /// set before the dispatch, so listeners see a fully initialized model.
        /// </summary>
        public void Initialize(ILoginSettingsData loginSettings, Dictionary<string, BKResource> passByBonuses)
        {
            LoginSettings = loginSettings;
            MaxTilesCount = GetMaxExpansionTiles();
            IsInitialized = true;
            PassByBonuses = passByBonuses;
            LoginSettingsReadySignal.Dispatch();
        }

        /// <summary>
        /// Negative levels throw. Levels at or beyond the array length return the last entry; with
        /// 3 expansions, level 5 reads expansions[2]. An empty array makes Last() throw.
        /// </summary>
        public int GetTileCountForTownHallLevel(int buildingLevel)
        {
            BoardExpansion[] expansions = LoginSettings.BoardExpansions;

            if (buildingLevel < 0)
            {
                throw new NotSupportedException("No such town hall level: " + buildingLevel);
            }

            if (buildingLevel >= expansions.Length)
            {
                return expansions.Last().NumberOfTiles;
            }
            return expansions[buildingLevel].NumberOfTiles;
        }

        /// <summary>
        /// Same clamping rule as the town hall lookup, applied to police car limits.
        /// </summary>
        public int GetPoliceCarLimitForPoliceStationLevel(int buildingLevel)
        {
            byte[] limitsByLevel = LoginSettings.CopLimitByPoliceLevel;

            if (buildingLevel < 0)
            {
                throw new NotSupportedException("No such police station level: " + buildingLevel);
            }

            if (buildingLevel >= LoginSettings.CopLimitByPoliceLevel.Length)
            {
                return limitsByLevel.Last();
            }

            return limitsByLevel[buildingLevel];
        }

        /// <summary>
        /// With the flag on, the result is the base plus the base scaled by formula times level; a
        /// formula of 0.5 at level 2 gives a 1.0 multiplier on the second term. With the flag off,
        /// land and pass-by bonuses are identical.
        /// </summary>
        public BKResource GetRegularBuildingLandBonus(int buildingLevel, int buildingIndex)
        {
            if (FeatureFlagsModel.PreProgressionChanges)
            {
                return LoginSettings.LandBonuses.RegularBuilding + LoginSettings.LandBonuses.RegularBuilding *
                       LoginSettings.LandBonuses.UpgradedBuildingFormula * buildingLevel;
            }
            else
            {
                return GetRegularBuildingPassbyBonus(buildingLevel, buildingIndex);
            }
        }

        public BKResource GetRegularBuildingPassbyBonus(int buildingLevel, int buildingIndex)
        {
            if (FeatureFlagsModel.PreProgressionChanges)
            {
                return LoginSettings.PassBonuses.RegularBuilding + LoginSettings.PassBonuses.RegularBuilding *
                       LoginSettings.PassBonuses.UpgradedBuildingFormula * buildingLevel;
            }
            else
            {
                // Until a table is supplied, every building is worth BKResource.Zero.
                if (PassByBonuses == null)
                    return BKResource.Zero;

                buildingIndex++;

                string key = string.Format(PASSBY_KEY_FORMAT, buildingLevel, buildingIndex);
                BKResource value;
                // TryGetValue leaves the type's default in value when the key is absent, and that
                // default is returned.
                PassByBonuses.TryGetValue(key, out value);
                return value;
            }
        }
		
        /// <summary>
        /// Rounds up so a partial gem covers the shortfall. With a price of 250 keys, 100 keys
        /// owned and a ratio of 40, the shortfall is 150, and 150 / 40 = 3.75 becomes 4. If the
        /// player already has enough keys the result is zero or negative.
        /// </summary>
        public int GetMissingGems(long playerKeys, long priceKeys)
        {
            long missingKeys = priceKeys - playerKeys;
            float keysInGems = LoginSettings.PremiumExchangeRatio;

            return (int) Mathf.Ceil(missingKeys / keysInGems);
        }

        /// <summary>
        /// Refreshes fall on multiples of the interval counted from the Unix epoch. With an
        /// interval of 3600 at 7300 s, 7300 % 3600 = 100, so 3500 s remain. At an exact boundary
        /// the full interval is returned.
        /// </summary>
        public TimeSpan TimeToNextVendingMachineRefresh()
        {
            DateTime serverUTCTime = ServerTimeTranslator.CurrentUtcServerTime;
            double currentTimeInSecods = 
                TimestampUtil.GetUnixTimestampInSecondsFromUtcDateTime(serverUTCTime);
            int refreshInterval = LoginSettings.VendingMachineSettings.RefreshIntervalInSeconds;
            return TimeSpan.FromSeconds(refreshInterval - (currentTimeInSecods % refreshInterval));
        }

        /// <summary>
        /// SaleEndTime is compared on the tick scale that TimestampUtil gives for the current
        /// server time. The result turns negative once the end has passed.
        /// </summary>
        public TimeSpan TimeToSaleEnd()
        {
            if (LoginSettings.SaleSettings == null || !LoginSettings.SaleSettings.SaleEndTime.HasValue)
            {
                return TimeSpan.Zero;
            }

            DateTime utcNow = ServerTimeTranslator.CurrentUtcServerTime;
            long timestamp = TimestampUtil.GetUnixTimestampInTicksFromUtcDateTime(utcNow);

            long endTime = LoginSettings.SaleSettings.SaleEndTime.Value;

            return TimeSpan.FromTicks(endTime - timestamp);
        }

        /// <summary>
        /// Each missing roll costs one tick duration, minus the time already elapsed since the last
        /// tick. With 3 missing rolls, 600 s ticks and 200 s elapsed, the result is 1800 − 200 =
        /// 1600 s.
        /// </summary>
        public TimeSpan GetTimeToNextFullRolls()
        {
            int rollsLacking = PlayerModel.MaxEnergy - PlayerModel.Energy;

            if (rollsLacking <= 0)
            {
                return TimeSpan.Zero;
            }
            TimeSpan timeFromLastRoll = PlayerModel.EnergyTimer.TimeSinceLastTick;
            TimeSpan timeLeftForCharge =
                TimeSpan.FromSeconds(rollsLacking * LoginSettings.EnergyRefillTickDurationInSeconds) - timeFromLastRoll;

            return timeLeftForCharge;
        }

        public BKResource GetFacebookConnectBonuses()
        {
            return LoginSettings.FacebookConnectBonuses;
        }

        public BKResource GetFacebookInviteBonuses()
        {
            return LoginSettings.FacebookInviteBonuses;
        }

        /// <summary>
        /// Returns 0 when there are no expansions.
        /// </summary>
        private int GetMaxExpansionTiles()
        {
            int max = 0;
            foreach (BoardExpansion be in LoginSettings.BoardExpansions)
            {
                if (be.NumberOfTiles > max)
                {
                    max = be.NumberOfTiles;
                }
            }

            return max;
        }

        /// <summary>
        /// With the flag on, the position is ignored and the regular formula applies.
        /// </summary>
        public BKResource GetSpecialBuildingPassbyBonus(int boardLevel)
        {
            return GetRegularBuildingPassbyBonus(boardLevel, SPECIAL_BUILDING_POSITION);
        }
    }
}
