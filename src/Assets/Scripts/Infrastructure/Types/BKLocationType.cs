/*
 * Places in the game a location can refer to, such as the avatar or current tile.
 */
namespace BoardKings.Types
{
    public enum BKLocationType
    {
        Avatar,
        Bulletin,
        CurrentBuilding,
        CurrentTile,
        StoryTeller,
        Train,
    }
}
