/*
 * Tile view that, after base initialization, marks its tile in the tiles controller as a
 * transition tile with no active progress type.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.InGame;
using BoardKings.Layouts.Tool;

namespace BoardKings.Board
{
	public class TransitionTileView : BaseTileView
	{
		public override void Initialize(InGameTilesController tilesController, DefinitionTile definition)
		{
			base.Initialize(tilesController, definition);
            
			_tilesController.SetActiveProgressType(TileContext, TileActiveProgressType.None);
			_tilesController.SetTileType(TileContext, TileType.Transition);
		}
	}
}
