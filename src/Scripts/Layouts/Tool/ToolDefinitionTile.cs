/*
 * Editor tile that adds view state (broken, occupied, at-risk, progress, highlight), a linked
 * ToolBuilding and gizmo selection support.
 */
using BoardKings.Layouts.Definitions;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolDefinitionTile : DefinitionTile, IGizmoActiveSelection
    {
        public TileController Controller;
        
        public TileBrokenStateType BrokenState;
        public TileOccupyStateType OccupyState;
        public TileAtRiskStateType AtRiskState;
        public float ProgressValue = 0;
        public float HeighlightValue;

        public ToolBuilding Building;

        public bool IsStealOpen;
        public int IndexType;
        public Color ProgressColor;

        public ToolTiles TilesManager;

        /// <summary>
        /// Stores the name as the scene ToolTiles' last model and swaps the model through
        /// Controller. It takes the flip flags from the tile argument, then adds a
        /// HelperRedirectFocus on the new model that points back to this tile.
        /// </summary>
        public void ChangeModel(string modelName, TileMaterials materials, ToolDefinitionTile tile)
        {
            FindObjectOfType<ToolTiles>().LastModelName = modelName;
            this.ModelName = modelName;
            Controller.SetModel(modelName);
            Controller.SetTileType(Type, materials, tile.FlipUV, modelName);
            Controller.SetProgressUv(tile.FlipUVProgress, tile.ModelName);
            var helper = Controller.Body.Model.AddComponent<HelperRedirectFocus>();
            helper.Tile = this;
        }
    }
}
