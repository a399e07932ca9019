using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using UnityEngine;

namespace BoardKings.Layouts.Theme
{
    /// <summary>
    /// A layout's board: its model, the mask that paints it, and per theme values of its material
    /// </summary>
    [System.Serializable]
    public class BoardLayoutData
    {
        public GameObject Board;
        public Texture2D Mask;
        public List<BoardMaterialValues> PerThemeValues = new List<BoardMaterialValues>();
    }
}
