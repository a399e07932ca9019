/*
 * Builds and tears down a board's tiles. Initialize takes a BoardView and an optional board and
 * grid model. Path and building tiles are created or destroyed all at once or one at a time by
 * byte index, and the board is positioned and sized.
 */
using BoardKings.Grid;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Board.Services
{
    public interface IBoardBuilderService
    {
        void Initialize(BoardView boardView, IBoardModel boardModel = null, IGridModel gridModel = null);
        void DestroyAllPathTiles();
        void DestroyAllExistingBuildingTiles();
        void CreateBuildingTiles();
        void CreateBuildingTile(byte index);
        void CreatePathTiles();
        void CalibrateBoardPositionAndSize();
        void CreateGoTileAnimationsObject();
        void CreatePiggybankTileAnimationsObject();
        PathTileView CreatePathTile(byte index);
    }
}
