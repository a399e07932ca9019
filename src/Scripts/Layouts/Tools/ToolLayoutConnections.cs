using BoardKings.Layouts.Tool;
using UnityEngine;

namespace Game.Layouts.Tool
{
    // The parts of the layout tool's scene that ToolLayout edits
    public class ToolLayoutConnections : MonoBehaviour
    {
        public ToolTiles Tiles;
        public ToolBuildings Buildings;
        public ToolBoard Board;
        public ToolGlue Glue;
        public ToolAnchors Anchors;
        public ToolDistrictsCameras DistricstCameras;
        public ToolMiniGame MiniGameHolder;
        public Renderer BgSphere;
    }
}
