/*
 * Player mission status values, set explicitly from NotStarted at 0 to OutOfDuration at 4.
 */
namespace BoardKings.MissonQuest
{
    public enum PlayerMissionStatusType
    {
        NotStarted = 0,
        OnGoing = 1,
        Claimable = 2,
        Finished = 3,
        OutOfDuration = 4
    }
}
