/*
 * Identifies quest bunny characters; the key for bunny display and location calls.
 */
namespace BoardKings.QuestBunnies
{
    public enum QuestBunnyType
    {
        Mayor,
        PoliceChief,
        NewMayor,
        Storyteller
    }
}
