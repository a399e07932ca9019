/*
 * Tile progress direction values: None at 0, then Left and Right.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileActiveProgressType
    {
        None,
        Left,
        Right
    }
}
