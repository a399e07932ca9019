/*
 * Chooses an in-game tile's materials from its current type, broken state and occupation, through
 * the shared material choice.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.InGame;
using BoardKings.Layouts.Tool;

namespace BoardKings.Layouts.Theme
{
    public partial class BaseTiles
    {
        protected TileMaterials GetMaterialByState(TileContext tile)
        {
            return GetMaterials(tile.CurrentTileType, tile.BrokenState == TileBrokenStateType.Broken, tile.OccupyState == TileOccupyStateType.Occupied);
        }
    }
}
