/*
 * Holds one district's name, colours and mission list, and trims the list to a maximum length for
 * display. CountAndRemoveExcessMissions records the total and done counts first, then removes
 * missions by state and by their place in the list. Calling OrderMissionsInDistrict beforehand
 * therefore decides which missions are removed. ClearMissionData empties the list and resets the
 * done count to null, so the list can be refilled.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.MissionPanel
{
    public class DistrictData
    {
        /// <summary>
        /// Below this many done missions, the first trimming pass removes locked missions; at or
        /// above it, it removes done missions.
        /// </summary>
        private const int NUMBER_OF_MIN_DONE_QUESTS_BEFORE_CUTTING = 5;
        
        public string DistrictName;
        public List<MissionData> MissionsData;
        public int TotalMissions { get; private set; }
        /// <summary>
        /// Null until CountDoneMissions runs, and reset to null by ClearMissionData; the district
        /// sign reads null as 0.
        /// </summary>
        public int? DoneMissions { get; private set; }
        public Color DarkColor;
        public Color LightColor;

        public DistrictData()
        {
            MissionsData = new List<MissionData>();
        }

        public void ClearMissionData()
        {
            MissionsData.Clear();
            DoneMissions = null;
        }

        public void OrderMissionsInDistrict()
        {
            // Assigns a new list sorted by TileIndex, so any reference to the old list no longer
            // sees the order.
            MissionsData = MissionsData.OrderBy(mission => mission.TileIndex).ToList();
        }

        /// <summary>
        /// Both counts are taken before any mission is removed, so they describe the full district.
        /// For example, with 10 missions, a maximum of 6 and 3 done, 4 must go: since 3 &lt; 5, up
        /// to 4 locked missions are removed from the front. If only 2 locked missions exist, 8
        /// remain, and the second pass removes 2 available missions from the end. Missions in other
        /// states are never removed, so the result can still be longer than the maximum.
        /// </summary>
        public void CountAndRemoveExcessMissions(int maxNumberOfMissions)
        {
            TotalMissions = MissionsData.Count;
            CountDoneMissions();
            if (TotalMissions <= maxNumberOfMissions)
            {
                return;
            }
            int numberToCut = TotalMissions - maxNumberOfMissions;
            if (DoneMissions.HasValue && DoneMissions < NUMBER_OF_MIN_DONE_QUESTS_BEFORE_CUTTING)
            {
                CutExcessMissions(numberToCut, QuestState.Locked);
            }
            else
            {
                CutExcessMissions(numberToCut, QuestState.Done);
            }

            // Recounted because the first pass stops early once no mission of the chosen state is
            // left.
            numberToCut = MissionsData.Count - maxNumberOfMissions;
            if (numberToCut > 0)
            {
                CutExcessMissions(numberToCut, QuestState.Available, fromEnd: true);
            }
        }

        private void CountDoneMissions()
        {
            int doneCount = 0;
            for (int i = 0; i < MissionsData.Count; i++)
            {
                if (MissionsData[i].UpgradeData == null
                    || MissionsData[i].UpgradeData.State != QuestState.Done)
                {
                    continue;
                }
                doneCount++;
            }
            DoneMissions = doneCount;
        }

        /// <summary>
        /// Removes up to numberToCut missions of one state, one search per removal. It stops when
        /// no mission of that state is left.
        /// </summary>
        private void CutExcessMissions(int numberToCut, QuestState stateToCut, bool fromEnd = false)
        {
            for (int i = 0; i < numberToCut; i++)
            {
                MissionData missionToRemove =  GetMissionOfType(stateToCut, fromEnd);
                if (missionToRemove == null)
                {
                    break;
                }
                MissionsData.Remove(missionToRemove);
            }
        }

        private MissionData GetMissionOfType(QuestState stateToCut, bool fromEnd)
        {
            int count = MissionsData.Count;
            for (int i = 0; i < count; i++)
            {
                // With fromEnd and 5 missions, the search visits indexes 4, 3, 2, 1, 0. Otherwise
                // it goes 0 to 4, so the first match from the chosen side is returned.
                int index = fromEnd ? count - i - 1 : i;
                MissionData mission = MissionsData[index];
                if (mission.UpgradeData == null || mission.UpgradeData.State != stateToCut)
                {
                    continue;
                }

                return mission;
            }
            return null;
        }
    }
}
