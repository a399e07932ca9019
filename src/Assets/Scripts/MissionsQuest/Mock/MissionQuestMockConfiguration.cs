/*
 * Generates randomized mission data: milestone lists, batches of tile rewards, path and boss
 * wheels, and reward resources. The per-platformer properties are read by
 * MockPlatformersConfiguration to seed one mission each. GenerateMockMissionStateFromState
 * produces the next mission state after a move by copying the old state with a shifted location
 * and a fresh reward batch.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Utils;
using UnityEngine;


namespace BoardKings.MissonQuest.Mock
{
    [Serializable]
    public class MissionQuestMockConfiguration
    {
        public const int NUMBER_OF_SLOTS = 12;
        public const int PATH_TILES_BATCH_SIZE = 50;
        public const int BOSS_VALUES_FACTOR = 3;
        /// <summary>
        /// These twelve values are shuffled for each regular wheel, and their count sets the slot
        /// count of every generated wheel.
        /// </summary>
        public static readonly int[] WHEEL_NUMBERS = {1, 25, 10, 2, 2, 3, 3, 3, 5, 5, 6, 8};

        public string PlatformerId { get; set; }
        public bool IsActive { get; set; }
        public int MilestoneAmount { get; set; }
        public int TotalTile { get; set; }
        public int TimeTillEndOfMissionInSec { get; set; }
        public int TimeTillEndToShowTimerBarInSeconds { get; set; }
        public int StartingLocation { get; set; }
        public int EnergyThreshold { get; set; }
        public int EnergyItemsPerBoard { get; set; }
        public int EnergyItemsStartWith { get; set; }

        public int RewardLandmarkId { get; set; }
        public string RewardStickerPackStyleId { get; set; }


        public static List<MilestoneData> GenerateMockMilestones(int amount, int totalTiles)
        {
            List<MilestoneData> mockMilestones = new List<MilestoneData>();
            // This is integer division, so amount must be positive; with amount 4 and 100 tiles,
            // each section gets 25 steps.
            var milestoneLength = totalTiles / amount;
            // Makes amount - 1 path sections, and every one except the last carries a prize: for
            // amount 4, sections 1 and 2 have prizes and section 3 does not.
            for (int i = 1; i < amount; i++)
            {
                mockMilestones.Add(new MilestoneData()
                {
                    Steps = milestoneLength,
                    Type = MilestoneType.Intermediate,
                    HasPrize = i < amount - 1
                });
            }

            // The end milestone's steps equal the whole totalTiles, so with amount 4 and 100 tiles
            // the mission spans 75 path tiles plus 100 boss steps.
            mockMilestones.Add(new MilestoneData()
            {
                Steps = totalTiles,
                Type = MilestoneType.MissonEnd,
                HasPrize = true
            });
            return mockMilestones;
        }

        public static List<MissionRewardType> GenerateMockNextPathTileRewardsBatch()
        {
            List<MissionRewardType> rewardBatch = new List<MissionRewardType>();
            MissionRewardType[] enumValues = BKEnumUTils.GetEnumValues<MissionRewardType>();
            // Produces PATH_TILES_BATCH_SIZE + 4 = 54 rewards; MissionStateModel skips entry 0, so
            // 53 upcoming tiles get a reward.
            for (int i = 0; i < PATH_TILES_BATCH_SIZE + 4; i++)
            {
                // Unity's integer Random.Range excludes its upper bound, so every index into the
                // enum values can be chosen.
                int randomIndex = UnityEngine.Random.Range(0, enumValues.Length);
                MissionRewardType randomValue = enumValues[randomIndex];
                rewardBatch.Add(randomValue);
            }

            return rewardBatch;
        }

        public static MissionWheelConfig GenerateMockMissionWheelConfig(bool isRegular = true, bool isDoubleValue = false)
        {
            var missionWheelConfig = new MissionWheelConfig();
            var wheelSlots = new List<WheelSlot>();
            var shuffleNumbers = WHEEL_NUMBERS.RandomShuffle().ToArray();
            WheelSlotType[] enumValues = BKEnumUTils.GetEnumValues<WheelSlotType>(WheelSlotType.Regular);
            var factorFor = isDoubleValue ? 2 : 1;
            // In non-regular mode the shuffled numbers only set how many slots are made.
            for (var i = 0; i < shuffleNumbers.Length; i++)
            {

                var slot = new WheelSlot();
                var wheelSlotType = enumValues[UnityEngine.Random.Range(0, enumValues.Length)];
                var type = isRegular ? WheelSlotType.Regular : wheelSlotType;
                // Regular slots take a shuffled wheel number, doubled when isDoubleValue is set.
                // Other slots take 6 for DoubleFireBall or the type's underlying value otherwise,
                // times BOSS_VALUES_FACTOR, and factorFor is applied a second time. A
                // DoubleFireBall slot is therefore 6 * 3 = 18, or 6 * 2 * 3 * 2 = 72 when doubled.
                var value = isRegular ? shuffleNumbers[i] * factorFor : (type == WheelSlotType.DoubleFireBall ? 6 * factorFor : (int) type) * BOSS_VALUES_FACTOR * factorFor;
                slot.Type = type;
                slot.Value = value;
                wheelSlots.Add(slot);
            }

            missionWheelConfig.WheelSlots = wheelSlots.ToArray();

            return missionWheelConfig;
        }

        public static MissionConfiguration GenerateMockMissionStateFromState(MissionConfiguration oldConfiguration,
            int deltaLocation)
        {
            // The old fields are assigned by reference, so Milestones and both wheels are shared
            // with the old state. Energy drops by one on each call, and a fresh random reward
            // batch replaces the old one.
            return new MissionConfiguration()
            {
                PlatformerId = oldConfiguration.PlatformerId,
                MissionId = oldConfiguration.MissionId,
                MissionStatusType = oldConfiguration.MissionStatusType,
                EnergyThreshold = oldConfiguration.EnergyThreshold,
                MissionEnergy = oldConfiguration.MissionEnergy - 1,
                CurrentLocation = oldConfiguration.CurrentLocation + deltaLocation,
                Milestones = oldConfiguration.Milestones,
                PathWheel = oldConfiguration.PathWheel,
                BossWheel = oldConfiguration.BossWheel,
                RemainingTimeInSec = oldConfiguration.RemainingTimeInSec,
                ShowFellowshipBarTimerInSeconds = oldConfiguration.ShowFellowshipBarTimerInSeconds,
                NextPathTileRewards = GenerateMockNextPathTileRewardsBatch(),
                MissionRewardResources = oldConfiguration.MissionRewardResources,
                MissionRewardLandmark = oldConfiguration.MissionRewardLandmark,
                RewardPackStyleId = oldConfiguration.RewardPackStyleId,
                StickersOfRarityText = oldConfiguration.StickersOfRarityText,
                StickerRarity = oldConfiguration.StickerRarity,
                StickerCount = oldConfiguration.StickerCount,
            };
        }

        public static BKResource GenerateMockMissionRewards(bool isMilestone = false)
        {
            var random = new System.Random();
            // System.Random.Next excludes its maximum. Milestone rewards are scaled by 0.3 and
            // floored, so 20000 keys become 6000.
            return new BKResource()
            {
                Keys = (long) Math.Floor(random.Next(10000, 50000) * (isMilestone ? 0.3f : 1f)),
                Energy = (int) Math.Floor(random.Next(50, 200) * (isMilestone ? 0.3f : 1f)),
                PremiumCurrency = (int) Math.Floor(random.Next(25, 150) * (isMilestone ? 0.3f : 1f)),
            };
        }

        public static BKResource ResourceFromReward(MissionRewardType rewardType)
        {
            var random = new System.Random();
            // Coin, Gem and Roll each grant 1 to 3 units of one resource; any other reward type
            // gives BKResource.Zero.
            switch (rewardType)
            {
                case MissionRewardType.Coin:
                    return new BKResource()
                    {
                        Keys = random.Next(1, 4),
                    };
                case MissionRewardType.Gem:
                    return new BKResource()
                    {
                        PremiumCurrency = random.Next(1, 4)
                    };
                case MissionRewardType.Roll:
                    return new BKResource()
                    {
                        Energy = random.Next(1, 4)
                    };
            }

            return BKResource.Zero;
        }
    }
}
