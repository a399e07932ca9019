using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// The materials a tile is drawn with in its current state: its body and its progress bar
    /// </summary>
    public class TileMaterials
    {
        public Material Body;
        public Material Progress;
    }
}
