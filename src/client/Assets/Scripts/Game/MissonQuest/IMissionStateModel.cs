/*
 * Read model of a mission quest. Initialize takes the first MissionConfiguration, UpdateState
 * replaces it, and MissionDataUpdatedSignal is the strange change signal. It exposes the path
 * sections (current, next, previous and boss), location, step and score counters, and boss health.
 * It also offers lookups from a tile location to its section, its reward type, its remaining steps
 * and a section's tile range.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;

namespace BoardKings.MissonQuest
{
    public interface IMissionStateModel : IMissionTileRewardResolver
    {
        Signal MissionDataUpdatedSignal { get; }
        
        MissionConfiguration Configuration { get; }
        
        MilestoneData CurrentSection { get; }
        MilestoneData NextSection { get; }
        MilestoneData PreviousSection { get; }

        MilestoneData BossSection { get; }

        List<MilestoneData> PathSections { get; }

        Dictionary<MilestoneData, int> MilestoneByIndexDictionary { get; }

        bool IsMissionOnGoing { get; }
        int CurrentLocation { get; }
        string PlatformerId { get; }
        string MissionId { get; }
        int CurrentPathLocation { get; }
        int StepsTillNextSection { get; }
        int TotalScoreInMission { get; }
        int TotalPathTilesInMission { get; }

        int BossTotalHealth { get; }
        int BossCurrentHealth { get; }

        bool IsEndSection { get;}
        bool IsNextSectionFinal { get; }

        Dictionary<int, MilestoneData> SectionsLocationsMap { get; }
        
        int GetCurrentSectionIndex();

        void Initialize(MissionConfiguration initialConfiguration);

        /// <summary>
        /// silence defaults to false, so a caller that omits it gets the non-silent update.
        /// </summary>
        void UpdateState(MissionConfiguration newState, bool silence = false);

        int GetStepsTillNextSectionAfterLocation(int location);
        
        MilestoneData GetSectionForLocation(int location);

        /// <summary>
        /// Returns Unity's RangeInt, a start index plus a length, for the tiles covered by a
        /// milestone section.
        /// </summary>
        RangeInt GetSectionTileRange(MilestoneData milestone);

        MissionQuestPrizeType GetPrizeTypeForSection(MilestoneData milestoneData);
        
        /// <summary>
        /// The nullable float return lets an implementation report no total progress at all.
        /// </summary>
        float? GetMissionQuestTotalProgress();
    }
}
