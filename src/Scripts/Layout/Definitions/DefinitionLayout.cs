using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Dumb data of a whole layout: its tiles, buildings, glue and anchors
    /// </summary>
    public class DefinitionLayout : MonoBehaviour
    {
        public DefinitionTile[] Tiles;
        public DefinitionBuilding[] Buildings;
        public DefinitionGlue[] Glue;
        public LayoutAnchors Anchors = new LayoutAnchors();
    }
}
