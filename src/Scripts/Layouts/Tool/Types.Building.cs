/*
 * Maps a layout tile type to the building it places. Card and LandmarkCard share one building.
 * Every type not listed, Regular and Transition included, becomes a regular building.
 */
using BoardKings.Building;

namespace BoardKings.Layouts.Tool
{
    public static partial class Types
    {
        public static BuildingType ConvertTileTypeToBuilding(this TileType type)
        {
            switch (type)
            {
                case TileType.Townhall:
                    return BuildingType.TownHall;
                case TileType.Police:
                    return BuildingType.Police;
                case TileType.Train:
                    // Train tiles map to Airport, and Steal tiles map to CarrotKing, so the names
                    // differ between the two enums.
                    return BuildingType.Airport;
                case TileType.Piggy:
                    return BuildingType.PiggyBank;
                case TileType.Card:
                case TileType.LandmarkCard:
                    return BuildingType.Card;
                case TileType.Steal:
                    return BuildingType.CarrotKing;
                case TileType.Gatcha:
                    return BuildingType.Gatcha;
                case TileType.Empty:
                    return BuildingType.Empty;
                default:
                    return BuildingType.Regular;
            }
        }
    }
}
