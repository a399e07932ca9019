/*
 * Single lookup from a tile location to its MissionRewardType.
 */
namespace BoardKings.MissonQuest
{
    public interface IMissionTileRewardResolver
    {
        MissionRewardType GetMissionRewardForLocation(int location);
    }
}
