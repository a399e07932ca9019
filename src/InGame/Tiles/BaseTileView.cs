using BoardKings.Layouts.Definitions;
using strange.extensions.mediation.impl;

namespace BoardKings.Layouts.InGame
{
    /// <summary>
    /// A tile of the board in the game: made from its layout definition by the board's tiles controller
    /// </summary>
    public class BaseTileView : View
    {
        protected InGameTilesController _tilesController;

        public int Id { get; private set; }

        public TileContext TileContext { get; private set; }

        public virtual void Initialize(InGameTilesController tilesController, DefinitionTile definition)
        {
            _tilesController = tilesController;
            Id = definition.Id;
            TileContext = tilesController.InitTile(definition);
        }
    }
}
