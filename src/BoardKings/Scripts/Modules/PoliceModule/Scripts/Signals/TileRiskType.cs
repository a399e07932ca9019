/*
 * Tile risk levels for the police signals: regular or black.
 */
namespace BoardKings.Police.Signals
{
    public enum TileRiskType
    {
        Regular,
        Black
    }
}
