/*
 * Two mini game UI processing modes, and a gesture type with no members.
 */
namespace MiniGames
{
    public enum MiniGameUiProcessingType
    {
        PointerDistance,
        ChooseOne
    }

    public enum MiniGameUiGestureType
    {
    }
}
