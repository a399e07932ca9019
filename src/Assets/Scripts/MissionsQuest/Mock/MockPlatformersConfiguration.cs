/*
 * Hands out generated mission configurations one platformer at a time. The first call builds one
 * MissionConfiguration per mock entry and caches the array in a static field. A static cursor then
 * walks forward through that cache, skipping inactive entries, and both the cache and the cursor
 * persist across calls and instances. Milestones, wheels and rewards for each mission come from
 * the MissionQuestMockConfiguration helpers.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using Random = System.Random;


namespace BoardKings.MissonQuest.Mock
{
    [Serializable]
    public class MockPlatformersConfiguration
    {
        /// <summary>
        /// Index of the next configuration to hand out; it only moves forward.
        /// </summary>
        private static int _platformerIndex;

        public bool IsMassiveTrailActive { get; set; }
        public MissionQuestMockConfiguration[] MissionQuestMockConfigurations { get; set; }
        public int RewardLandmarkId { get; set; }
            
        public string RewardStickerPackStyleId { get; set; }

        public static BKResource GenerateMassiveRewards()
        {
            var random = new Random();
            // The upper bounds passed to Next are exclusive.
            return new BKResource()
            {
                Keys = random.Next(100000, 500000),
                Energy = random.Next(500, 2000),
                PremiumCurrency = random.Next(250, 1500),
            };
        }
            
        /// <summary>
        /// Built once from the first array passed in; later calls with a different array still read
        /// this cache.
        /// </summary>
        public static MissionConfiguration[] PlatformerMissionConfigurations = null;

        public static MissionConfiguration GenerateMockMissionState(MissionQuestMockConfiguration[] mockConfigurations)
        {
            // Also returns null once the cursor has passed the last entry.
            if (mockConfigurations.IsNullOrEmpty() || _platformerIndex >= mockConfigurations.Length)
            {
                return null;
            }

            if (PlatformerMissionConfigurations.IsNullOrEmpty())
            {
                PlatformerMissionConfigurations = GenerateMissionConfigurations(mockConfigurations);
            }

            //Override index
            for (var i = 0; i < mockConfigurations.Length; i++)
            {
                MissionQuestMockConfiguration mockConfiguration = mockConfigurations[i];
                // Moves the cursor to the first active entry at or after it. If no entry is
                // active, the cursor stays put and the entry at the cursor is still returned. With
                // entries inactive, active, active and the cursor at 0, successive calls return
                // entry 1, then entry 2, then null.
                if (i >= _platformerIndex && mockConfiguration.IsActive)
                {
                    _platformerIndex = i;
                    break;
                }
            }

            // The post-increment returns the entry at the cursor and then advances past it.
            return _platformerIndex < PlatformerMissionConfigurations.Length ? PlatformerMissionConfigurations[_platformerIndex++] : null;
        }

        private static MissionConfiguration[] GenerateMissionConfigurations(
            MissionQuestMockConfiguration[] mockConfigurations)
        {
            if (mockConfigurations.IsNullOrEmpty())
            {
                return null;
            }

            var missions = new List<MissionConfiguration>();
            for (var i = 0; i < mockConfigurations.Length; i++)
            {
                MissionQuestMockConfiguration mockConfiguration = mockConfigurations[i];
                // MissionId is the PlatformerId with the index appended, so "p" at index 2 gives
                // "p2". The status is OnGoing only when time remains, the path wheel is regular
                // and the boss wheel is not, and a landmark is attached only for a positive id.
                missions.Add(new MissionConfiguration()
                {
                    PlatformerId = mockConfiguration.PlatformerId,
                    MissionId = mockConfiguration.PlatformerId + i,
                    MissionStatusType = mockConfiguration.TimeTillEndOfMissionInSec > 0 ? PlayerMissionStatusType.OnGoing : PlayerMissionStatusType.OutOfDuration,
                    EnergyThreshold = mockConfiguration.EnergyThreshold,
                    MissionEnergy = mockConfiguration.EnergyItemsStartWith,
                    CurrentLocation = mockConfiguration.StartingLocation,
                    Milestones = MissionQuestMockConfiguration.GenerateMockMilestones(mockConfiguration.MilestoneAmount,
                        mockConfiguration.TotalTile),
                    PathWheel = MissionQuestMockConfiguration.GenerateMockMissionWheelConfig(),
                    BossWheel = MissionQuestMockConfiguration.GenerateMockMissionWheelConfig(false),
                    RemainingTimeInSec = mockConfiguration.TimeTillEndOfMissionInSec,
                    ShowFellowshipBarTimerInSeconds = mockConfiguration.TimeTillEndToShowTimerBarInSeconds,
                    NextPathTileRewards = MissionQuestMockConfiguration.GenerateMockNextPathTileRewardsBatch(),
                    MissionRewardLandmark = mockConfiguration.RewardLandmarkId > 0
                        ? new LandmarkData()
                        {
                            Id = mockConfiguration.RewardLandmarkId       
                        }
                        : null,
                    MissionRewardResources = MissionQuestMockConfiguration.GenerateMockMissionRewards(),
                    RewardPackStyleId = mockConfiguration.RewardStickerPackStyleId
                });
            }

            return missions.ToArray();
        }
    }
}
