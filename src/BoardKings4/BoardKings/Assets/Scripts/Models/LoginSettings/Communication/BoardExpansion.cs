/*
 * One board expansion step; LoginSettingsModel reads NumberOfTiles by town hall level.
 */
using BoardKings.Building;

namespace BoardKings.LoginSettings
{
    public class BoardExpansion
    {
        public byte NumberOfTiles { get; set; }

        public BuildingType[] AddedBuildings;
        public byte[] TileToBuildingMap;
    }
}
