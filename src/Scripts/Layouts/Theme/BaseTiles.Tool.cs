/*
 * Applies a theme to the tool's tiles. The themed materials are prepared first, and then each tile
 * gets the body material for its state.
 */
using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Tool;

namespace BoardKings.Layouts.Theme
{
    public partial class BaseTiles
    {
        protected TileMaterials GetMaterialByState(ToolDefinitionTile tile)
        {
            return GetMaterials(tile.Type, tile.BrokenState == TileBrokenStateType.Broken, tile.OccupyState == TileOccupyStateType.Occupied);
        }

        /// <summary>
        /// Preparing before the loop lets GetMaterialByState see the new theme. Null tiles are
        /// skipped, and only the body material is set.
        /// </summary>
        public void SetTheme(List<ToolDefinitionTile> tiles, ThemeTileData themeData)
        {
            PrepareThemedMaterials(themeData);

            foreach (var tile in tiles)
            {
                if (tile != null)
                {
                    tile.Controller.SetTileMaterial(GetMaterialByState(tile).Body);
                }
            }
        }
    }
}
