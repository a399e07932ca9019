/*
 * Behavior categories for quest bunnies: actor, stationary, or default.
 */
namespace BoardKings.QuestBunnies
{
    public enum QuestBunnyBehaviorType
    {
        Actor,
        Stationary,
        Default
    }
}
