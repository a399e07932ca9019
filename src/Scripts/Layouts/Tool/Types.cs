/*
 * Classifies tile types with extension methods that build on each other: IsFixed uses IsRegular,
 * and IsDependency uses the district mapping.
 */
using BoardKings.Path.Data;

namespace BoardKings.Layouts.Tool
{
    // What a layout tile type stands for: a plain tile, a district's dependency building, a tile with a fixed icon
    public static partial class Types
    {
        public static bool IsRegular(this TileType type)
        {
            // Empty counts as regular, so it is neither fixed nor a dependency.
            return type == TileType.Regular || type == TileType.Empty;
        }

        public static bool IsFixed(this TileType type)
        {
            // Every type that is neither regular nor Transition is fixed, for example Police or
            // Card.
            return !type.IsRegular() && type != TileType.Transition;
        }

        public static bool IsDependency(this TileType type)
        {
            // Only Townhall, Police, Train and Piggy tiles are dependencies. Card is fixed but
            // maps to DistrictType.Empty, so it is not a dependency.
            return ConvertTileTypeToDistrict(type) != DistrictType.Empty;
        }

        public static DistrictType ConvertTileTypeToDistrict(this TileType type)
        {
            switch (type)
            {
                case TileType.Townhall:
                    return DistrictType.TownHall;
                case TileType.Police:
                    return DistrictType.Police;
                case TileType.Train:
                    return DistrictType.Train;
                case TileType.Piggy:
                    return DistrictType.Piggy;
                default:
                    return DistrictType.Empty;
            }
        }
    }
}
