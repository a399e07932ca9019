/*
 * Tile risk kinds with explicit values: None 0, OccupyRisk 1 and DamageRisk 2.
 */
namespace BoardKings.Path.Data
{
    public enum RiskType
    {
        None = 0,
        OccupyRisk = 1,
        DamageRisk = 2
    }
}
