using UnityEngine;

namespace BoardKings.Layouts.Tool {

    // The progress colour of each district's tiles in the layout tool (ToolTiles.SetDistricts)
    [System.Serializable]
    public class DistrictsColorsTool {
        public Color Empty;
        public Color Police;
        public Color Piggy;
        public Color Train;
        public Color TownHall;
    }
}
