/*
 * Builds a board's runtime state from loaded BoardData, then announces that the board is ready. It
 * clears the tile controllers and sets up damage, the model and population. It then builds path
 * tiles before building tiles. On another player's board only, it copies mingle tile types onto
 * the path tiles before dispatching BoardInitializedSignal.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Building.Damage;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Population;
using MideRel.Extensions;
using strange.extensions.command.impl;

namespace BoardKings.Board.Commands
{
    public class InitializeBoardCommand : Command
    {
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IPopulationService PopulationService { get; private set; }
        [Inject] public IBuildingTileController BuildingTileController { get; private set; }
        [Inject] public IPathTileController PathTileController { get; private set; }
        [Inject] public IDamageService DamageService { get; private set; }
        [Inject] public ILayoutProvider LayoutProvider { get; private set; }
        
        [Inject] public BoardInitializedSignal BoardInitializedSignal { get; private set; }
        [Inject] public BoardData ParamLoadedBoardData { get; private set; }
        
        public override void Execute()
        {
            // Both controllers are reset first so that no tiles from a previously shown board
            // remain when the new data is applied.
            PathTileController.Reset();
            BuildingTileController.Reset();
            
            DamageService.Initialize();
            
            BoardModel.Initialize(ParamLoadedBoardData);
            PopulationService.InitNumberOfBunnies(ParamLoadedBoardData.NumberOfBunnies);

            InitializeTileWrappers();

            // The signal is dispatched last, so listeners see a fully initialized model and tiles.
            BoardInitializedSignal.Dispatch();
        }

        private void InitializeTileWrappers()
        {
            // Path tiles are created first, and building setup also receives the tile list.
            BoardModel.InitializePathTiles(ParamLoadedBoardData.Tiles);
            BoardModel.InitializeBuildingsTiles(ParamLoadedBoardData.Buildings, ParamLoadedBoardData.Tiles);
            
            if (!BoardModel.IsOwnBoard)
            {
                DistributeMingleTiles();
            }
        }

        private void DistributeMingleTiles()
        {
            // A null or empty distribution leaves every path tile's mingle type as it was.
            List<RemotePathTileData> currentMingleTileDistribution = BoardModel.CurrenMingleTileTypeDistribution;

            if (currentMingleTileDistribution.IsNullOrEmpty())
            {
                return;
            }
            
            for (byte i = 0; i < currentMingleTileDistribution.Count; i++)
            {
                // Entry i goes to path tile i. With entries [A, B], tile 0 gets A and tile 1 gets
                // B. Any tiles past the list's length are left untouched.
                PathTileViewData ownPathTile = BoardModel.GetPathTile(i);

                ownPathTile.MingleTileType = currentMingleTileDistribution[i].Type;
            }
        }
    }
}
