namespace BoardKings.LoginSettings.Mock
{
    using System.Linq;
    using System.Collections.Generic;
    using DataObjects.Timers;
    using BoardKings.MissonQuest.Mock;
    using BoardKings.Timing;
    using MideRel.Extensions;

    /// <summary>
    /// The configuration of the Perks Timers Mock
    /// </summary>
    [System.Serializable]
    public class PerksTimersSettingsMockConfiguration
    {
        private const long TicksPerSecond = 10000000L;
        /// <summary>
        /// Gets or sets how many seconds until the timer will pass the end
        /// </summary>
        public int SecondsToCountUntilTimerEnds { get; set; }

        /// <summary>
        /// Gets or sets the values for refill amount
        /// </summary>
        public MockBaseTimerData RefillAmountTimerData { get; set; }

        /// <summary>
        /// Gets or sets the values for refill duration
        /// </summary>
        public MockBaseTimerData RefillDurationTimerData { get; set; }

        /// <summary>
        /// Gets or sets the values for max energy
        /// </summary>
        public MockBaseTimerData MaxEnergy { get; set; }

        /// <summary>
        /// Gets or sets the values for the cards income multiplier
        /// </summary>
        public MockBaseTimerData CardMultiplierTimerData { get; set; }

        /// <summary>
        /// Gets or sets the mock for the in game timers
        /// </summary>
        public Dictionary<PerkTimerType, List<TimerDataMockConfiguration>> InGameTimersList { get; set; }
        
        /// <summary>
        /// A function that converts the given mock configuration to real in game timers
        /// </summary>
        /// <param name="multipliersMockConfiguration">The mock configuration for multiplier</param>
        /// <param name="includeTypes"> The include perk types</param>
        /// <returns>The in game timers by perk type</returns>
        public Dictionary<PerkTimerType, ExtendedTimerData> GetRealInGameTimer(MultipliersMockConfiguration multipliersMockConfiguration = null, params PerkTimerType[] includeTypes)
        {
            var timersList = new Dictionary<PerkTimerType, ExtendedTimerData>();
            // For each the in game mock ...
            foreach (var timerValue in this.InGameTimersList)
            {
                var typeToAdd = timerValue.Key;
                // Check if we need to ignore it
                if (!includeTypes.IsNullOrEmpty() && !includeTypes.Contains(typeToAdd))
                {
                    continue;
                }

                var extendedTimerData = new ExtendedTimerData();
                extendedTimerData.AllTimers = new List<SimpleTimerData>();
                
                foreach (var timerData in timerValue.Value)
                {
                    // Convert to an obj
                    var objTimer = this.GetDataObjectForType(timerValue.Key, timerData, multipliersMockConfiguration);
                    if(objTimer == null)
                    {
                        continue;
                    }
                    extendedTimerData.AllTimers.Add(objTimer);
                }

                if (!extendedTimerData.AllTimers.IsNullOrEmpty())
                {
                    timersList.Add(timerValue.Key, extendedTimerData);
                }             
            }

            return timersList;
        }

        private SimpleTimerData GetDataObjectForType(PerkTimerType perkTimerType, TimerDataMockConfiguration timersConfiguration, MultipliersMockConfiguration multipliersMockConfiguration = null)
        {
            var timeNow = TimestampUtil.GetCurrentTimestampInTicks();
            switch (perkTimerType)
            {
                case PerkTimerType.UseDoubleDice:
                case PerkTimerType.Crm_Card:
                case PerkTimerType.Crm_TrainStation:
                case PerkTimerType.Crm_Steal:
                case PerkTimerType.PassBy:
                    return new SimpleTimerData { StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow, EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow};
                case PerkTimerType.RefillAmount:
                    return new RefillAmountTimerData { StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow, EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow, Default = this.RefillAmountTimerData.Default, Free = this.RefillAmountTimerData.Free};
                            case PerkTimerType.RefillDuration:
                    return new RefillDurationTimerData { StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow, EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow, Default = this.RefillDurationTimerData.Default, Free = this.RefillDurationTimerData.Free};
                case PerkTimerType.CardsIncomeMultiplier:
                    return new CardMultiplierTimerData { StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow, EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow, Default = this.CardMultiplierTimerData.Default, Free = this.CardMultiplierTimerData.Free};
                case PerkTimerType.MaxEnergy:
                    return new MaxEnergyTimerData { StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow, EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow, Default = this.MaxEnergy.Default, Free = this.MaxEnergy.Free };
                case PerkTimerType.MissionWheels:
                    return new MissionsTimerData
                    {
                        StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow,
                        EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow,
                        DefaultPathWheel = MissionQuestMockConfiguration.GenerateMockMissionWheelConfig(isRegular: true),
                        DefaultBossWheel = MissionQuestMockConfiguration.GenerateMockMissionWheelConfig(isRegular: false),
                        FreePathWheel = MissionQuestMockConfiguration.GenerateMockMissionWheelConfig(isRegular: true,isDoubleValue:true),
                        FreeBossWheel = MissionQuestMockConfiguration.GenerateMockMissionWheelConfig(isRegular: false, isDoubleValue: true),
                    };
                case PerkTimerType.UnlockNextMultiplier:
                    if (multipliersMockConfiguration == null)
                    {
                        return null;
                    }
                    return new MultiplierTimerData { StartTimeStamp = timersConfiguration.SecondsUntilStart * TicksPerSecond + timeNow, EndTimeStamp = timersConfiguration.SecondsUntilEnd * TicksPerSecond + timeNow, Default = multipliersMockConfiguration.MultiplierSettings, Free = multipliersMockConfiguration.UnlockedMultiplierSettings};
                default:
                    return null;
            }
        }

        /// <summary>
        /// Base mock object timer data
        /// </summary>
        [System.Serializable]
        public class MockBaseTimerData
        {
            /// <summary>
            /// The default amount
            /// </summary>
            public int Default { get; set; }

            /// <summary>
            /// The amount for the free game play...
            /// </summary>
            public int Free { get; set; }
        }

    }
}
