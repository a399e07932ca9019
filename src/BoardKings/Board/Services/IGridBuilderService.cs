/*
 * Lays out a board's grid, with path and building tiles built from BoardData and mingle tiles
 * spread over the result.
 */
using BoardKings.Grid;
using BoardKings.Board.Data;
using BoardKings.Path;
using BoardKings.Path.Data;

namespace BoardKings.Board.Services
{
    public interface IGridBuilderService
    {
        /// <summary>
        /// Both models default to null, so a caller may pass either one, both or neither.
        /// </summary>
        void Initialize(IBoardModel boardModel = null, IGridModel gridModel = null);
        void BuildRectangularPathTiles(BoardData boardData);
        void BuildRectangularBuildingTiles(BoardData boardData);
        void DistributeMingleTiles();
    }
}
