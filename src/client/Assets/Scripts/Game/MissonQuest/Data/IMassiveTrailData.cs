/*
 * Massive trail data contract: the massive mission reward, the boss rewards, arrays of
 * participating platformer and mission ids, a validity check, the last mission id, and the trail
 * index for a given mission id.
 */
namespace BoardKings.MissonQuest
{
    public interface IMassiveTrailData
    {
        MissionRewardDataLite MassiveMissionReward { get; set; }
        MissionRewardDataLite[] BossRewards { get; set; }
        
        string[] ParticipatingPlatformerIds { get; set; }
        string[] ParticipatingMissionIds { get; set; }

        bool IsValidMassiveTrail();
        
        string LastMissionId();

        int GetMassiveTrailIndex(string missionId);
    }
}
