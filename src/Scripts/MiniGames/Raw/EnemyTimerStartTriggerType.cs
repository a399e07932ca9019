/*
 * Says when an enemy timer starts; OnStart is its only value.
 */
namespace MiniGames
{
    public enum EnemyTimerStartTriggerType
    {
        OnStart
    }
}
