/*
 * Tile risk states: None at 0, followed by Damage, Destroy and Occupy.
 */
namespace BoardKings.Layouts.Tool
{
    public enum TileAtRiskStateType
    {
        None,
        Damage,
        Destroy,
        Occupy
    }
}
