using BoardKings.Building;
using BoardKings.Path.Data;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// What the server knows of a layout: which building each tile belongs to, the buildings and the districts
    /// </summary>
    [System.Serializable]
    public class LayoutDefinitionServer
    {
        public string id;
        public LayoutDefinitionServerData Data;
    }

    [System.Serializable]
    public class LayoutDefinitionServerData
    {
        public int[] TileToBuildingMap;
        public DistrictType[] TileToDistrictMap;
        public BuildingType[] BuildingsTypes;
        public int[] BuildingsLevels;
        public bool[] BuildingsBroken;
        public bool[] BuildingsOccupy;
    }
}
