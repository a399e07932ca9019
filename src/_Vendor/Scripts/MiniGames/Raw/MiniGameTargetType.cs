/*
 * Mini game goal kinds: the target reached on a high result, or reaching progression.
 */
namespace MiniGames
{
    public enum MiniGameTargetType
    {
        OnHighResultGameTargetReached,
        ReachProgression
    }
}
