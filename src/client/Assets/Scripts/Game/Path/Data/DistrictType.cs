/*
 * District kinds with explicit, unordered values; no member has the value 1 or 5.
 */
namespace BoardKings.Path.Data
{
    public enum DistrictType
    {
        Empty = 0,
        Police = 4,
        TownHall = 6,
        Piggy = 3,
        Train = 2
    }
}
