/*
 * Tracks a player's position on a mission path and answers questions about it: which milestone
 * section a tile belongs to, how far away the next section is, the boss's health, overall
 * progress, and which reward sits on each upcoming tile. Initialize resets every cache, stores the
 * configuration without notifying anyone, and then builds the milestone maps once. Later
 * UpdateState calls swap in a new configuration, trim old rewards, queue new ones, and dispatch
 * MissionDataUpdatedSignal unless silenced. Locations are tile indices counted across all
 * milestones in order, and -1 means the player has not yet stepped onto the path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MideRel.Extensions;
using Pathfinding.Util;
using strange.extensions.signal.impl;
using UnityEngine;
using BoardKings.Utils;


namespace BoardKings.MissonQuest
{
    public class MissionStateModel : IMissionStateModel, IMissionTileRewardResolver
    {
        // Fields
        private const int START_LOCATION = -1;
        /// <summary>
        /// A queued reward is kept only while its tile is no more than this many tiles behind the
        /// current location.
        /// </summary>
        private const int REWARD_HISTORY_LENGTH = 4;

        private MilestoneData _bossMilestone = null;
        private List<MilestoneData> _pathMilestones;
        /// <summary>
        /// Zero means the total has not been computed yet, so a mission whose steps sum to zero is
        /// recomputed on every read.
        /// </summary>
        private int _totalStepsInMission = 0;

        private readonly Signal _missionDataUpdatedSignal = new Signal();

        /// <summary>
        /// Holds each milestone's tile span. The start is the summed steps of earlier milestones
        /// and the length is the milestone's own Steps; for steps 10, 10 and 5 the spans start at
        /// 0, 10 and 20.
        /// </summary>
        private readonly Dictionary<MilestoneData, RangeInt> _stepsRangeForMilestoneMap =
            new Dictionary<MilestoneData, RangeInt>();

        private readonly Dictionary<MilestoneData, int> _milestoneByIndexMap = new Dictionary<MilestoneData, int>();
        /// <summary>
        /// Keyed by each milestone's last tile; for steps 10, 10 and 5 the keys are 9, 19 and 24.
        /// </summary>
        private readonly Dictionary<int, MilestoneData> _milestoneLocationsMap = new Dictionary<int, MilestoneData>();

        private readonly Dictionary<int, MissionRewardType>
            _rewardByLocationMap = new Dictionary<int, MissionRewardType>();

        /// <summary>
        /// Holds milestones that have a prize or are of end type, in mission order; a milestone's
        /// position in this list sets its prize size.
        /// </summary>
        private List<MilestoneData> _prizableMilestones = new List<MilestoneData>();


        public Signal MissionDataUpdatedSignal => _missionDataUpdatedSignal;
        public MissionConfiguration Configuration { get; private set; }

        public int CurrentLocation => Configuration != null ? Configuration.CurrentLocation : START_LOCATION;

        public string PlatformerId => Configuration != null ? Configuration.PlatformerId : null;
        public string MissionId => Configuration != null ? Configuration.MissionId : null;
        /// <summary>
        /// Caps the location at the last path tile, so boss tiles map to that tile; with 25 total
        /// steps and boss health 5 the range is -1 to 19.
        /// </summary>
        public int CurrentPathLocation => Mathf.Clamp(CurrentLocation, START_LOCATION, TotalPathTilesInMission - 1);

        public MilestoneData CurrentSection => GetSectionForLocation(CurrentLocation);

        public MilestoneData NextSection => GetNextMilestoneAfterLocation(CurrentLocation);

        public MilestoneData PreviousSection
        {
            get
            {
                // CurrentSection must be a milestone in the index map, because the dictionary
                // indexer rejects a missing key; the first milestone yields null.
                var currentMilestoneIndex = _milestoneByIndexMap[CurrentSection];
                return currentMilestoneIndex == 0 ? null : Configuration.Milestones[currentMilestoneIndex - 1];
            }
        }

        public int StepsTillNextSection => GetStepsTillNextSectionAfterLocation(CurrentLocation);

        public int TotalScoreInMission
        {
            get
            {
                if (_totalStepsInMission == 0)
                {
                    var totalSteps = 0;
                    foreach (var milestone in Configuration.Milestones)
                    {
                        totalSteps += milestone.Steps;
                    }

                    _totalStepsInMission = totalSteps;
                }

                return _totalStepsInMission;
            }
        }

        /// <summary>
        /// Path tiles are all the steps before the boss: 25 total steps minus boss health 5 gives
        /// 20.
        /// </summary>
        public int TotalPathTilesInMission => TotalScoreInMission - BossTotalHealth;

        public MilestoneData BossSection
        {
            get
            {
                if (_bossMilestone == null)
                {
                    _bossMilestone = Configuration.Milestones.FirstOrDefault(milestone =>
                        milestone.Type == MilestoneType.MissonEnd);
                }

                return _bossMilestone;
            }
        }

        public List<MilestoneData> PathSections
        {
            get
            {
                if (_pathMilestones.IsNullOrEmpty())
                {
                    _pathMilestones =
                        Configuration.Milestones.Where(milestone => milestone.Type == MilestoneType.Intermediate)
                            .ToList();
                }

                return _pathMilestones;
            }
        }

        public bool IsMissionOnGoing => Configuration != null ? Configuration.RemainingTimeInSec > 0 : false;

        public int BossTotalHealth => BossSection != null ? BossSection.Steps : 0;

        public int BossCurrentHealth
        {
            get
            {
                if (BossTotalHealth <= 0)
                {
                    return 0;
                }

                // Counts the tiles left after the current one, capped at the boss's total health.
                // With 25 steps and health 5, location 21 gives 25 - 21 - 1 = 3, while any
                // location up to 19 gives 5.
                int stepsTillEndOfMission = TotalScoreInMission - CurrentLocation - 1;
                return Mathf.Clamp(stepsTillEndOfMission, 0, BossTotalHealth);
            }
        }

        public bool IsEndSection
        {
            get
            {
                if (CurrentSection == null)
                {
                    return false;
                }

                // The last path tile already counts as the end: in the 20-path-tile example,
                // location 19 is an end section.
                return CurrentSection.Type == MilestoneType.MissonEnd ||
                       (CurrentLocation >= TotalPathTilesInMission - 1);
            }
        }

        public bool IsNextSectionFinal =>
            NextSection == null ? false : NextSection.Type == MilestoneType.MissonEnd;

        public Dictionary<int, MilestoneData> SectionsLocationsMap => _milestoneLocationsMap;

        public Dictionary<MilestoneData, int> MilestoneByIndexDictionary => _milestoneByIndexMap;

        public void Initialize(MissionConfiguration initialConfiguration)
        {
            if (initialConfiguration == null)
            {
                return;
            }

            // Clearing first lets BuildMilestonesMaps run, since it skips once its maps hold data.
            // The silent update keeps listeners from being notified before the maps exist.
            ResetModel();
            UpdateState(initialConfiguration, silence: true);
            BuildMilestonesMaps();
        }

        public void UpdateState(MissionConfiguration newData, bool silence = false)
        {
            if (newData == null)
            {
                return;
            }

            // Trimming runs before the new configuration is stored, so its cutoff uses the
            // previous CurrentLocation, or -1 if there was none; queuing then uses the new
            // location.
            CleanRewardPath();
            Configuration = newData;
            BuildRewardsPath();

            if (silence)
            {
                return;
            }

            _missionDataUpdatedSignal.Dispatch();
        }

        public int GetStepsTillNextSectionAfterLocation(int location)
        {
            // At -1 the current section is the first milestone, so this is the distance to the
            // start of the second one: a first milestone of 10 steps gives 10 - (-1) = 11.
            if (location == START_LOCATION)
            {
                return 1 + Configuration.Milestones[0].Steps;
            }

            MilestoneData nextMilestone = GetNextMilestoneAfterLocation(location);
            if (nextMilestone == null)
            {
                // In the last milestone there is no next section, so the distance to the end of
                // that milestone is returned instead.
                return GetStepsTillEndOfMilestoneForLocation(location);
            }

            RangeInt nextMilestoneTileRange = GetSectionTileRange(nextMilestone);
            return nextMilestoneTileRange.start - location;
        }

        public MissionRewardType GetMissionRewardForLocation(int location)
        {
            var cachedReward = MissionRewardType.Empty;
            if (location == START_LOCATION)
            {
                return cachedReward;
            }

            _rewardByLocationMap.TryGetValue(location, out cachedReward);
            return cachedReward;
        }

        public RangeInt GetSectionTileRange(MilestoneData milestone)
        {
            var mileStoneTileRange = new RangeInt(0, 0);
            _stepsRangeForMilestoneMap.TryGetValue(milestone, out mileStoneTileRange);
            return mileStoneTileRange;
        }

        public MilestoneData GetSectionForLocation(int location)
        {
            if (Configuration == null)
            {
                return null;
            }

            if (location == START_LOCATION)
            {
                return Configuration.Milestones[0];
            }

            if (_stepsRangeForMilestoneMap.IsNullOrEmpty())
            {
                return null;
            }

            // The first span containing the location wins; a location beyond every span gives
            // null.
            foreach (KeyValuePair<MilestoneData, RangeInt> tileRangeMileStonePair in _stepsRangeForMilestoneMap)
            {
                RangeInt range = tileRangeMileStonePair.Value;
                if (range.Contains(location))
                {
                    return tileRangeMileStonePair.Key;
                }
            }

            return null;
        }

        public MissionQuestPrizeType GetPrizeTypeForSection(MilestoneData milestoneData)
        {
            if (milestoneData.Type == MilestoneType.MissonEnd)
            {
                return MissionQuestPrizeType.Big;
            }

            if (milestoneData.HasPrize)
            {
                // The first prizable milestone gets Small and later ones get Medium. A prize
                // milestone missing from the list, as before the maps are built, falls through to
                // None.
                int prizableMilestoneIndex = _prizableMilestones.IndexOf(milestoneData);
                if (prizableMilestoneIndex > 0)
                {
                    return MissionQuestPrizeType.Medium;
                }
                else if (prizableMilestoneIndex == 0)
                {
                    return MissionQuestPrizeType.Small;
                }
            }

            return MissionQuestPrizeType.None;
        }

        private MilestoneData GetNextMilestoneAfterLocation(int localtion)
        {
            MilestoneData milestone = GetSectionForLocation(localtion);
            if (milestone == null)
            {
                return null;
            }

            int currentMilestoneManagerIndex = _milestoneByIndexMap[milestone] + 1;
            return Configuration.Milestones.Count > currentMilestoneManagerIndex
                ? Configuration.Milestones[currentMilestoneManagerIndex]
                : null;
        }

        public float? GetMissionQuestTotalProgress()
        {
            if (TotalScoreInMission <= 0)
            {
                return null;
            }

            // The current tile counts as done: location 9 of 25 steps gives 10 / 25 = 0.4, and -1
            // gives 0.
            return ((float) CurrentLocation + 1) / (float) TotalScoreInMission;
        }

        public int GetCurrentSectionIndex()
        {
            if (MilestoneByIndexDictionary.IsNullOrEmpty() || CurrentSection == null)
            {
                return 0;
            }

            int returnedValue = 0;
            MilestoneByIndexDictionary.TryGetValue(CurrentSection, out returnedValue);

            return returnedValue;
        }

        private int GetStepsTillEndOfMilestoneForLocation(int location)
        {
            MilestoneData milestone = GetSectionForLocation(location);
            if (milestone == null)
            {
                return 0;
            }

            RangeInt tileRange = GetSectionTileRange(milestone);
            // The span's end is its start plus its length: location 22 in a span starting at 20
            // with length 5 gives 25 - 22 = 3.
            return tileRange.length > 0 ? tileRange.end - location : 0;
        }

        private void BuildMilestonesMaps()
        {
            // The maps are built once per reset, so milestone changes in later configurations take
            // effect only after Initialize runs again.
            if (!_stepsRangeForMilestoneMap.IsNullOrEmpty() || Configuration.Milestones == null)
            {
                return;
            }

            var fromStepsCount = 0;
            for (var i = 0; i < Configuration.Milestones.Count; i++)
            {
                MilestoneData milestone = Configuration.Milestones[i];
                var stepsRange = new RangeInt(fromStepsCount, milestone.Steps);

                // Dictionary.Add throws on a duplicate key, so a MilestoneData instance listed
                // twice fails here.
                _stepsRangeForMilestoneMap.Add(milestone, stepsRange);
                _milestoneByIndexMap.Add(milestone, i);

                fromStepsCount += milestone.Steps;
                // A milestone's last tile is one before the running total, for example 10 - 1 = 9
                // for a first milestone of 10 steps.
                _milestoneLocationsMap.Add(fromStepsCount - 1, milestone);

                if (milestone.HasPrize || milestone.Type == MilestoneType.MissonEnd)
                {
                    _prizableMilestones.Add(milestone);
                }
            }
        }

        private void CleanRewardPath()
        {
            if (!_rewardByLocationMap.IsNullOrEmpty())
            {
                // The keys are copied first because removing entries from a dictionary while
                // enumerating it throws.
                List<int> queuedMilestoneLocations = _rewardByLocationMap.Keys.ToList();
                foreach (int milestoneLocation in queuedMilestoneLocations)
                {
                    // With a previous location of 10, tiles 6 and below are dropped and tiles 7
                    // onward stay.
                    if (milestoneLocation <= CurrentLocation - REWARD_HISTORY_LENGTH &&
                        _rewardByLocationMap.ContainsKey(milestoneLocation))
                    {
                        _rewardByLocationMap.Remove(milestoneLocation);
                    }
                }
            }
        }

        private void BuildRewardsPath()
        {
            List<MissionRewardType> nextPathTileRewards = Configuration.NextPathTileRewards;
            if (nextPathTileRewards == null)
            {
                return;
            }

            // Entry 0 is skipped, so entry i lands on CurrentLocation + i: at location 5, entries
            // 1 and 2 fill tiles 6 and 7.
            for (int i = 1; i < nextPathTileRewards.Count; i++)
            {
                MissionRewardType reward = nextPathTileRewards[i];
                int location = CurrentLocation + i;
                // A tile that is already queued keeps its earlier reward; later batches only fill
                // tiles not yet in the map.
                if (!_rewardByLocationMap.ContainsKey(location))
                {
                    _rewardByLocationMap.Add(location, reward);
                }
            }
        }

        private void ResetModel()
        {
            _stepsRangeForMilestoneMap.SafeClear();
            _milestoneByIndexMap.SafeClear();
            _milestoneLocationsMap.SafeClear();
            _rewardByLocationMap.SafeClear();
            _prizableMilestones.SafeClear();
            _pathMilestones?.SafeClear();
            _pathMilestones = null;
            _bossMilestone = null;
            _totalStepsInMission = 0;
        }
    }
}
