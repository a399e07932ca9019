/*
 * Rebuilds the tool's board from a layout config, removing the previous board model first.
 */
namespace BoardKings.Layouts.Tool
{
    using BoardKings.Board;
    using BoardKings.Layouts.Definitions;
    using UnityEngine;
    using System.Collections.Generic;

    public class ToolBoard : BaseBoard
    {
        public IToolThemeHolder ThemeProvider;
        public List<BoardMaterialValues> PerThemeValues = new List<BoardMaterialValues>();

        public void Init(SO_LayoutConnections config)
        {
            this.Clear();

            this.Mask = config.BoardData.Mask;

            // The model is built only when the config has a board; mask and per-theme values are
            // taken either way.
            if (config.BoardData.Board != null)
            {
                this.InitModel(config.BoardData);
            }

            this.PerThemeValues = config.BoardData.PerThemeValues;
        }

        public void Clear()
        {
            if (this.BoardModel != null)
            {
                DestroyImmediate(this.BoardModel);
            }
            else if (this.transform.childCount > 0)
            {
                DestroyImmediate(this.transform.GetChild(0).gameObject);
            }
        }
    }
}
