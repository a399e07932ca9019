/*
 * Builds mission-quest server replies locally instead of asking a server. The login reply gets a
 * mission configuration, energy-item tiles, mission-wheel perk timers and, when the massive trail
 * is active, its rewards. The spin reply picks a wheel slot and moves the player along the mission
 * from the state read through the given service and model, then works out the tile, milestone,
 * mission and sticker rewards. HandleMockMissionLogin clears playerData.LocalMissionQuestTiles,
 * and GenerateBoardJuiceItems then fills that list with random ground-tile indexes; a later call
 * adds only enough to reach the per-board count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Communication;
using BoardKings.MissonQuest.Mock;
using BoardKings.MissonQuest.Service;
using BoardKings.StickerSystem;
using BoardKings.StickerSystem.Communication;
using DataObjects.Timers;
using MideRel.Extensions;
using UnityEngine;
using BoardKings.Game.ServerMock.Server;
using Random = UnityEngine.Random;

namespace BoardKings.Tutorial {
    public class MockMissionQuestHandler {
        public MockMissionQuestHandler() {
        }
        
        /// <summary>
        /// The login reply always has status OK. perksTimers may be null, because IsNullOrEmpty is
        /// checked before the dictionary is read.
        /// </summary>
        public static ServerResponseMissionsLogin HandleMockMissionLogin(ServerRequestMissionsLogin request,
            MockConfiguration configurationManager, MockServerPlayerData playerData,
            Dictionary<PerkTimerType, ExtendedTimerData> perksTimers = null) {
            // Starting from an empty list makes GenerateBoardJuiceItems below aim for the full
            // EnergyItemsPerBoard count on every login.
            playerData.LocalMissionQuestTiles = new List<int>();
            var missionConfiguration = GenerateInitialMissionState(configurationManager);

            // With no active mock mission the reply still reports OK, but carries no
            // configuration, energy items, timers or rewards.
            if (missionConfiguration == null) {
                return new ServerResponseMissionsLogin {
                    Result = Game.Communication.ServerResponseStatusType.OK
                };
            }

            PerksTimersSettings perksTimersData = null;
            // Only timers stored under MissionWheels count, and within them only those of type
            // MissionsTimerData.
            if (!perksTimers.IsNullOrEmpty() && perksTimers.ContainsKey(PerkTimerType.MissionWheels)) {
                var missionWheelTimers = new List<MissionsTimerData>();
                foreach (var timer in perksTimers[PerkTimerType.MissionWheels].AllTimers) {
                    if (timer is MissionsTimerData missionTimerData) {
                        missionWheelTimers.Add(missionTimerData);
                    }
                }

                // PerkTimers stays null unless at least one mission-wheel timer exists. The first
                // such timer supplies the default path and boss wheels, replacing those in the
                // generated configuration.
                if (!missionWheelTimers.IsNullOrEmpty()) {
                    perksTimersData = new PerksTimersSettings {InGameTimers = perksTimers, SecondsToCountUntilTimerEnds = configurationManager.PerksTimersSettings.SecondsToCountUntilTimerEnds};
                    missionConfiguration.PathWheel = missionWheelTimers[0].DefaultPathWheel;
                    missionConfiguration.BossWheel = missionWheelTimers[0].DefaultBossWheel;
                }
            }

            bool isMassiveTrail = configurationManager.MockPlatformersConfiguration.IsMassiveTrailActive;
            MissionRewardDataLite massiveReward = null;
            MissionRewardDataLite[] bossRewards = null;
            // The massive trail has one shared reward plus one boss reward per platformer mission
            // configuration. Each reward promises at least three one-star stickers from the
            // configured pack style.
            if (isMassiveTrail) {
                // Landmark is only set when RewardLandmarkId is positive, otherwise it is null.
                massiveReward = new MissionRewardDataLite {
                    Resources = MockPlatformersConfiguration.GenerateMassiveRewards(), 
                    Landmark =configurationManager.MockPlatformersConfiguration.RewardLandmarkId > 0 ? new LandmarkData {
                        Id = configurationManager.MockPlatformersConfiguration.RewardLandmarkId,
                    } : null,
                    PackStyleId = configurationManager.MockPlatformersConfiguration.RewardStickerPackStyleId,
                    StickersOfRarityText = "MIN 3 OF",
                    StickerRarity = StickerRarityType.Star_1,
                    StickerCount = 3
                };

                // Boss rewards are built from the same static PlatformerMissionConfigurations
                // sequence as ParticipatingMissionIds, so the two arrays line up by index.
                bossRewards = MockPlatformersConfiguration.PlatformerMissionConfigurations.Select(config =>
                    new MissionRewardDataLite {
                        Landmark = config.MissionRewardLandmark,
                        Resources = config.MissionRewardResources,
                        PackStyleId = configurationManager.MockPlatformersConfiguration.RewardStickerPackStyleId,
                        StickersOfRarityText = "MIN 3 OF",
                        StickerRarity = StickerRarityType.Star_1,
                        StickerCount = 3
                    }).ToArray();

            }
            
                
            // ParticipatingPlatformerIds come from MissionQuestMockConfigurations, while
            // ParticipatingMissionIds come from the static PlatformerMissionConfigurations. Both
            // are null when the massive trail is off.
            return new ServerResponseMissionsLogin {
                Result = Game.Communication.ServerResponseStatusType.OK,
                MissionConfiguration = missionConfiguration,
                MissionEnergyItems = GenerateBoardJuiceItems(configurationManager, playerData),
                PerkTimers = perksTimersData,
                ParticipatingPlatformerIds = isMassiveTrail ? configurationManager.MockPlatformersConfiguration.MissionQuestMockConfigurations.Select(config => config.PlatformerId).ToArray() : null,
                MassiveMissionReward = massiveReward,
                BossRewards = bossRewards,
                ParticipatingMissionIds = isMassiveTrail ? MockPlatformersConfiguration.PlatformerMissionConfigurations.Select(config => config.MissionId).ToArray() : null,

            };
        }

        /// <summary>
        /// Moves the player by one wheel spin. The reply carries the actual distance moved, the
        /// chosen slot and rewards derived from the model's state before the move.
        /// </summary>
        public static ServerResponseSpinMissionWheel MockRequestMissionWheelSpin(ServerRequestSpinMissionWheel request, IPlatformersService platformersService , IMissionQuestService missionQuestService,IMissionStateModel missionStateModel, string prizeStickerId = null) {
            MissionWheelConfig wheelConfiguration = missionQuestService.CurrentWheelConfiguration;
            // A debug slot index in the request wins. Otherwise the integer Random.Range excludes
            // its upper bound, so the slot is 0 to Length-1.
            int randomIndex = request.DebugSpinSlotIndex ?? (Random.Range(0, wheelConfiguration.WheelSlots.Length));
            WheelSlot resultSlot = wheelConfiguration.WheelSlots[randomIndex];
            // The move is clamped to the last tile. With current 8, slot value 5 and
            // TotalScoreInMission 10, the result is min(13, 9) = 9.
            int newLocationIndex = Mathf.Min(missionStateModel.Configuration.CurrentLocation + resultSlot.Value, missionStateModel.TotalScoreInMission-1);
            // A spin that would cross from the path into the boss section stops on the last path
            // tile. With 6 path tiles, location 3 and value 4, the result is 5 instead of 7.
            if (WillTransitionFromPathToBoss(missionStateModel.Configuration.CurrentLocation, resultSlot.Value, missionStateModel)) {
                newLocationIndex = missionStateModel.TotalPathTilesInMission - 1;
            }

            // Because of the clamps, deltaSpaces can be smaller than the slot value. It is
            // reported as SpinResultValue.
            int deltaSpaces = newLocationIndex - missionStateModel.Configuration.CurrentLocation;
            MissionConfiguration newMissionConfiguration =
                MissionQuestMockConfiguration.GenerateMockMissionStateFromState(
                    missionStateModel.Configuration, deltaSpaces);
            
            var selfSection = missionStateModel.CurrentSection;
            var nextSection = missionStateModel.GetSectionForLocation(newMissionConfiguration.CurrentLocation);
            
            bool missionCompleted = nextSection.Type == MilestoneType.MissonEnd;
            
            // The tile reward is looked up by the slot's value, not by deltaSpaces. No tile reward
            // is given when the move reaches the mission-end section.
            MissionRewardType gainedPathTileReward = missionCompleted?MissionRewardType.None:missionStateModel.Configuration.NextPathTileRewards[resultSlot.Value];
            BKResource gainedPathTileResources = MissionQuestMockConfiguration.ResourceFromReward(gainedPathTileReward);

            // Energy is granted only for a MissionEnergy tile. The amount is 1 to 3, because the
            // upper bound 4 is excluded.
            int?
                gainedMissionEnergy = gainedPathTileReward == MissionRewardType.MissionEnergy
                    ? Random.Range(1, 4)
                    : (int?) null;

            // The mission is done when the new location is the last index, TotalScoreInMission -
            // 1.
            bool missionDone = newMissionConfiguration.CurrentLocation + 1 >=
                               missionStateModel.TotalScoreInMission;
            // The massive reward applies only when the finished mission is the last one of an
            // active massive trail.
            bool isMassiveComplete = platformersService.IsMassiveTrailActive && missionDone && newMissionConfiguration.MissionId == platformersService.MassiveTrailData.LastMissionId();
            bool willReachMilestone = missionStateModel.GetSectionTileRange(nextSection).start >
                                      missionStateModel.GetSectionTileRange(selfSection).start;
            
            // A milestone reward needs the current section to have a prize. The move must also
            // enter a section that starts later, or land one step before the next section.
            bool receivedMilestoneReward = (willReachMilestone || missionStateModel.GetStepsTillNextSectionAfterLocation(newLocationIndex) == 1) && selfSection.HasPrize;

            // Reward priority: first the massive trail reward, then the mission's own reward when
            // it is done, otherwise no landmark and zero resources.
            LandmarkData landmark = isMassiveComplete ? platformersService.MassiveTrailData.MassiveMissionReward.Landmark : missionDone ? newMissionConfiguration.MissionRewardLandmark : null;
            BKResource missionReward = isMassiveComplete ? platformersService.MassiveTrailData.MassiveMissionReward.Resources : missionDone ? newMissionConfiguration.MissionRewardResources : BKResource.Zero;
            // Both sticker branches need a non-empty prizeStickerId and produce one MissionReward
            // pack holding just that sticker. The first branch applies to a massive completion
            // whose reward has a sticker pack. The second applies to any finished mission with a
            // non-empty pack style. In every other case the list is empty.
            List<StickerPack> stickers = !prizeStickerId.IsNullOrEmpty() && isMassiveComplete && platformersService.MassiveTrailData.MassiveMissionReward.StickerPack.HasValue ? 
                new List<StickerPack> {
                    new StickerPack {
                        Source = CollectiblesTriggerType.MissionReward,
                        StickerIds = new List<string> {
                            prizeStickerId
                        }
                    }
                } : 
                missionDone && !prizeStickerId.IsNullOrEmpty() && !newMissionConfiguration.StickerPack.Value.PackStyleId.IsNullOrEmpty() ? 
                    new List<StickerPack> {
                        new StickerPack {
                            Source = CollectiblesTriggerType.MissionReward,
                            StickerIds = new List<string> {
                                prizeStickerId
                            }
                        }
                    } 
                    : new List<StickerPack>();
            // MissionStatusType is OnGoing even when missionDone is true. Milestone resources are
            // generated with !missionDone as their argument.
            ServerResponseSpinMissionWheel response = new ServerResponseSpinMissionWheel {
                Result = Game.Communication.ServerResponseStatusType.OK,
                SpinSlotIndex = randomIndex,
                SpinResultValue = deltaSpaces,
                NextPathTileRewards = newMissionConfiguration.NextPathTileRewards,
                MissionEnergy = newMissionConfiguration.MissionEnergy,
                GainedMissionEnergy = gainedMissionEnergy,
                GainedPathTileResources = gainedPathTileResources,
                GainedMileStoneResources = receivedMilestoneReward ? MissionQuestMockConfiguration.GenerateMockMissionRewards(!missionDone) : BKResource.Zero,
                MissionStatusType = PlayerMissionStatusType.OnGoing,
                MissionReward = missionReward,
                ReceivedLandmark = landmark,
                Stickers = stickers
            };

            return response;
        }
        
        /// <summary>
        /// Randomly marks ground tiles as energy-item tiles, storing tile indexes in
        /// playerData.LocalMissionQuestTiles, and returns that same list. With no active mission, a
        /// new empty list is returned and the stored list is left as it is.
        /// </summary>
        public static List<int> GenerateBoardJuiceItems(MockConfiguration configurationManager, MockServerPlayerData playerData) {
            var missionMockState = configurationManager.MockPlatformersConfiguration.MissionQuestMockConfigurations
                .FirstOrDefault(mission => mission.IsActive);

            if (missionMockState == null) {
                return new List<int>();
            }
            

            int numEnergyItems = 0;
            int maxIterations = 20; // GenerateBoardJuiceItems can be called multiple times. Avoid overgenerating items
            
            var maxNumberOfBoardJuiceItems = missionMockState.EnergyItemsPerBoard;
            // The result equals max minus the items already stored. With EnergyItemsPerBoard 5 and
            // 2 stored, 3 more are wanted. If more than max are stored, the result is negative and
            // nothing is added.
            int expectedCount = Mathf.Min(maxNumberOfBoardJuiceItems, maxNumberOfBoardJuiceItems-playerData.LocalMissionQuestTiles.Count); 

            // The 20 attempts include rejected picks, so on a board with few free ground tiles
            // fewer items than expected may be added.
            while (numEnergyItems < expectedCount && maxIterations > 0) {
                int randomIndex = Random.Range(0, playerData.BoardData.Tiles.Count);
                var tile = playerData.BoardData.Tiles[randomIndex];
                var building = playerData.BoardData.Buildings[tile.LinkedBuildingIndex];
                // A tile qualifies only if its linked building is Ground and its index has not
                // been chosen yet, so no index is stored twice.
                if (building.Type == BuildingType.Ground && !playerData.LocalMissionQuestTiles.Contains(randomIndex)) {
                    playerData.LocalMissionQuestTiles.Add(randomIndex);
                    numEnergyItems++;
                }

                maxIterations--;
            }

            return playerData.LocalMissionQuestTiles;
        }

        /// <summary>
        /// Returns null when no mock mission is active. Otherwise the state is generated from the
        /// whole configuration list, not only the active entry.
        /// </summary>
        private static MissionConfiguration GenerateInitialMissionState(MockConfiguration configurationManager) {
            var missionMockState = configurationManager.MockPlatformersConfiguration.MissionQuestMockConfigurations
                .FirstOrDefault(mission => mission.IsActive);

            if (missionMockState == null) {
                return null;
            }

            return MockPlatformersConfiguration.GenerateMockMissionState(configurationManager.MockPlatformersConfiguration.MissionQuestMockConfigurations);
        }
        
        
        /// <summary>
        /// Reports whether the player starts on the path and lands in the boss section. The player
        /// counts as on the path only when oldLocation is below the tile just before the boss
        /// start. With the boss starting at 10, location 8 counts and location 9 does not. The
        /// clamped new index must reach TotalPathTilesInMission.
        /// </summary>
        private static bool WillTransitionFromPathToBoss(int oldLocation, int deltaLocation, IMissionStateModel missionStateModel) {
            
            int newLocationIndex = Mathf.Min(oldLocation + deltaLocation, missionStateModel.TotalScoreInMission-1);
            bool wasInPath = oldLocation < missionStateModel.GetSectionTileRange(missionStateModel.BossSection).start - 1;
            return newLocationIndex >= missionStateModel.TotalPathTilesInMission && wasInPath;
        }
    }
}
