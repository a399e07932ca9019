/*
 * Request and response payloads for the missions login and the mission wheel spin. The login
 * response also checks whether its massive trail fields are consistent with each other and looks
 * up mission positions within them.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Board;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Landmarks.Data;
using BoardKings.LoginSettings;
using BoardKings.StickerSystem;
using DataObjects.Timers;
using MideRel.Extensions;

namespace BoardKings.MissonQuest.Communication
{
    public class ServerRequestMissionsLogin : BaseServerRequest
    {
    }

    public class ServerResponseMissionsLogin : BaseServerResponse, IMassiveTrailData
    {
        /// <summary>
        /// The own-board energy list; the login command chooses between this and
        /// MingleMissionEnergyItems.
        /// </summary>
        public List<int> MissionEnergyItems { get; set; }
        public List<int> MingleMissionEnergyItems { get; set; }
        public string Message { get; set; }
        public MissionConfiguration MissionConfiguration { get; set; }
        public PerksTimersSettings PerkTimers { get; set; }
        
        public MissionRewardDataLite MassiveMissionReward { get; set; }
        public MissionRewardDataLite[] BossRewards { get; set; }
        
        public string[] ParticipatingPlatformerIds { get; set; }
        public string[] ParticipatingMissionIds { get; set; }

        /// <summary>
        /// True only when both id arrays are non-empty and of equal length, BossRewards has one
        /// entry per platformer, and the massive reward resources are not zero. For example, three
        /// platformer ids, three mission ids and three boss rewards pass. Once the id arrays are
        /// non-empty, MassiveMissionReward and BossRewards are dereferenced, so they must be set.
        /// </summary>
        public bool IsValidMassiveTrail()
        {
            return !ParticipatingPlatformerIds.IsNullOrEmpty() 
                   && !ParticipatingMissionIds.IsNullOrEmpty()
                   && !MassiveMissionReward.Resources.IsZero
                   && ParticipatingPlatformerIds.Length == ParticipatingMissionIds.Length
                   && BossRewards.Length == ParticipatingPlatformerIds.Length;
        }

        public string LastMissionId()
        {
            // Returns null for a null or empty array; otherwise returns the final mission id.
            return ParticipatingMissionIds.IsNullOrEmpty() ? null : ParticipatingMissionIds.Last();
        }

        public int GetMassiveTrailIndex(string missionId)
        {
            // Delegates to the GetIndexOf extension on ParticipatingMissionIds.
            return ParticipatingMissionIds.GetIndexOf(missionId);
        }
    }

    public class ServerRequestSpinMissionWheel : BaseServerRequest
    {
        /// <summary>
        /// Nullable, so a request can leave the slot unspecified.
        /// </summary>
        public int? DebugSpinSlotIndex { get; set; }
    }


    public class ServerResponseSpinMissionWheel : BaseServerResponse
    {
        public int SpinResultValue { get; set; }
        public int SpinSlotIndex { get; set; }
        public BKResource GainedPathTileResources { get; set; }
        public BKResource GainedMileStoneResources { get; set; }
        public int? GainedMissionEnergy { get; set; }
        public LandmarkData ReceivedLandmark { get; set; }
        public int MissionEnergy { get; set; }
        public List<MissionRewardType> NextPathTileRewards { get; set; }
        public PlayerMissionStatusType MissionStatusType { get; set; }
        public BKResource MissionReward { get; set; }
    }
}
