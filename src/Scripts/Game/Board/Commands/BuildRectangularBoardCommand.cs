/*
 * Lays out a square ring of path tiles around the grid centre from the loaded board data, then
 * places square building footprints beside runs of path tiles that link to the same building.
 * Execute derives the side length from the tile count and initializes BoardModel. It then fills
 * path tiles first, because the building pass reads each path tile's grid cell and build direction
 * back from BoardModel. Boards that are not the player's own also receive remote mingle tile
 * types. The initialized signal goes out last.
 */
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Mingleboard.Data;
using MideRel.Extensions;
using BoardKings.Utils;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.Grid;
using BoardKings.Board.Signals;
using BoardKings.Path.Data;
using strange.extensions.command.impl;

namespace BoardKings.Board.Commands
{
	public class BuildRectangularBoardCommand : Command
	{
		private const int MIN_BUILDING_SIZE = 1;
		/// <summary>
		/// Each of the four sides takes a quarter of the tiles, and Point.One makes both sides
		/// equal.
		/// </summary>
		private const float RECTANGLE_SIDE_RATIO = .25f;

		private Point _boardShape;
		private Point _boardShapeHalfExtents;

		
		[Inject] public IGridModel GridModel { get; private set; }

		[Inject] public IBoardModel BoardModel { get; private set; }

		[Inject] public BoardInitializedSignal BoardInitializedSignal { get; private set; }

		[Inject] public BoardData ParamLoadedBoardData { get; private set; }

		[Inject] public BoardInitializationType ParamBoardInitializationType { get; private set; }

		
		public override void Execute()
		{
			// For example, 20 tiles give floor(20 * 0.25) = 5, so the shape is (5, 5).
			_boardShape = Point.One * Mathf.FloorToInt(ParamLoadedBoardData.Tiles.Count * RECTANGLE_SIDE_RATIO);
			_boardShapeHalfExtents = _boardShape * .5f;
			// BoardModel is initialized before any path or building tile is stored into it.
			BoardModel.Initialize(ParamLoadedBoardData);

			BuildRectangularBoardOnGrid();
		}

		private void BuildRectangularBoardOnGrid()
		{
			CreatePathTiles();
			CreateBuildingTiles();

			if (!BoardModel.IsOwnBoard)
			{
				// Runs after path tiles exist, since it fetches them by index.
				DistributeMingleTiles();
			}

			BoardInitializedSignal.Dispatch(ParamBoardInitializationType);
		}

		private void CreatePathTiles()
		{
			var gridCenter = GridModel.GridCenter;
			// The walk starts at a corner offset from GridCenter by the half extents.
			var currentGridPoint = new Point(gridCenter.x + _boardShapeHalfExtents.x, gridCenter.y - _boardShapeHalfExtents.y);
			var currentDirection = DirectionType.Left;

			//start from 1 idByDesign
			byte pathTileCounter = 1;
			// Each enum value from Left through Down is one side of the ring.
			for (; currentDirection <= DirectionType.Down; ++currentDirection)
			{
				var directionPoint = Point.GetDirectionPointFromType(currentDirection);
				var loopMaxValue = GetDirectionMaxValue(currentDirection, ref _boardShape);

				// Each side takes shape.x steps for Left or Right and shape.y steps otherwise.
				for (int i = 0; i < loopMaxValue; i++)
				{
					currentGridPoint += directionPoint;
					var gridCellData = GridModel.GetGridCell(currentGridPoint);
					// On the last step of a side, the tile faces the next direction so it turns
					// the corner.
					var pathTileViewData = new PathTileViewData
					{
						PathTileIndex = pathTileCounter,
						PathTile = ParamLoadedBoardData.Tiles[pathTileCounter],
						GridCell = gridCellData,
					    BuildDirection = currentDirection,
					    FacingDirection = i == loopMaxValue - 1 ? currentDirection.LoopNextDirection() : currentDirection
					};
					
					BoardModel.SetPathTile(pathTileCounter, pathTileViewData);
					// Indices start at 1 and wrap modulo the tile count. With 20 tiles, steps use
					// 1 to 19 and the final step uses 0.
					pathTileCounter = (byte)((pathTileCounter + 1) % ParamLoadedBoardData.Tiles.Count);
				}
			}
		}
		
		private void DistributeMingleTiles()
		{
			IList<RemotePathTileData> remotePathTiles = BoardModel.CurrenMingleTileTypeDistribution;
			if (remotePathTiles.IsNullOrEmpty())
				return;
			// Remote entries map to path tiles by list position, starting at index 0.
			for (byte i = 0; i < remotePathTiles.Count; ++i)
			{
				var pathTileView = BoardModel.GetPathTile(i);
				pathTileView.MingleTileType = remotePathTiles[i].Type;
			}
		}

		private void CreateBuildingTiles()
		{
			var buildingTiles = CreateBuildingTiles(ParamLoadedBoardData.Buildings);


			//holds building index for every path tile
			IDictionary<byte, byte> pathTilesToBuildingIndex = new Dictionary<byte, byte>();

			BuildingTileData currentBuildingTile = null;
			var initialDirectionPathTile = default(PathTileViewData);
			byte pathTilesCount = (byte)ParamLoadedBoardData.Tiles.Count;
			int buildingSize = MIN_BUILDING_SIZE;
				
			// In index order, each run of consecutive tiles sharing a LinkedBuildingIndex forms
			// one building whose size is the run length. When the link changes, the previous run's
			// cells are applied.
			for (byte pathTileIndex = 0; pathTileIndex < pathTilesCount; ++pathTileIndex)
			{
				var currentPathTile = BoardModel.GetPathTile(pathTileIndex);
				var _pathTile = ParamLoadedBoardData.Tiles[pathTileIndex];
				var buildingTile = buildingTiles[_pathTile.LinkedBuildingIndex];
				
				// This is overwritten for every linked tile, so the building keeps the direction
				// of its last tile.
				buildingTile.FacingDirection = GetBuildingDirection(currentPathTile.BuildDirection);
				
				
				if (currentBuildingTile != buildingTile)
				{
					if (currentBuildingTile != null)
					{
						ApplyBuildingCells(currentBuildingTile, initialDirectionPathTile, buildingSize);
					}
					
					currentBuildingTile = buildingTile;
					buildingSize = MIN_BUILDING_SIZE;
					initialDirectionPathTile = currentPathTile;
					// The final tile has no successor to trigger the flush, so its building is
					// applied here.
					if (pathTileIndex == pathTilesCount - 1)
					{
						ApplyBuildingCells(currentBuildingTile, initialDirectionPathTile, buildingSize);
					}
				}
				else
				{
					++buildingSize;
					if (pathTileIndex == pathTilesCount - 1)
					{
						ApplyBuildingCells(currentBuildingTile, initialDirectionPathTile, buildingSize);
					}
				}

				// Each path tile index maps to its building index, and BoardModel receives this
				// map together with the building list.
				pathTilesToBuildingIndex.Add(pathTileIndex, _pathTile.LinkedBuildingIndex);
			}

			BoardModel.SetBuildingTiles(buildingTiles, pathTilesToBuildingIndex);
		}

		private void ApplyBuildingCells(BuildingTileData target, PathTileViewData startPathTile,  int buildingSize)
		{
			// The footprint is size by size. Rows advance along the build direction from the run's
			// first tile, and each row extends sideways, so size 2 adds 4 cells.
			var perpendicularDirectionVector = GetPerpendicularDirection(startPathTile.BuildDirection);
			var positiveBuildDirection = Point.GetDirectionPointFromType(startPathTile.BuildDirection);
			var startCell = startPathTile.GridCell.Cell;
			for(int i = 0; i < buildingSize; ++i)
			{
				for(int j = 0; j < buildingSize; ++j)
				{
					// Because of j + 1, the row starts one cell away and never includes the path
					// cell itself.
					target.GridCells.Add(GridModel.GetGridCell(startCell + (perpendicularDirectionVector * (j + 1))));
				}
				startCell += positiveBuildDirection;
			}
		}

		/// <summary>
		/// Buildings get one tile each, with BuildingIndex taken from the list position. Cells are
		/// added later by ApplyBuildingCells.
		/// </summary>
		private IList<BuildingTileData> CreateBuildingTiles(List<BuildingData> buildings)
		{
			var buildingTiles = new List<BuildingTileData>();
			for (int i = 0; i < buildings.Count; i++)
			{
				buildingTiles.Add(new BuildingTileData
				{
					BuildingIndex = (byte)i,
					BuildingData = buildings[i]
				});
			}
			return buildingTiles;
		}
	    private int GetDirectionMaxValue(DirectionType direction, ref Point maxPoint)
	    {
		    if (direction == DirectionType.Left || direction == DirectionType.Right) 
		        return maxPoint.x;
		    return maxPoint.y;
	    }

	    private Point GetPerpendicularDirection(DirectionType direction)
	    {
		    // Each direction has one fixed sideways vector, and any other value yields the zero
		    // point.
		    switch (direction)
		    {
				case DirectionType.Left:
					return Point.Down;
				case DirectionType.Up:
					return Point.Left;
				case DirectionType.Right:
					return Point.Up;
				case DirectionType.Down:
					return Point.Right;
				default:
					return new Point(0, 0);
		    }
	    }
	    
		private DirectionType GetBuildingDirection(DirectionType direction)
		{
			// This rotates one step through Left, Up, Right, Down and back to Left, and any other
			// value yields Up.
			switch (direction)
			{
				case DirectionType.Left:
					return DirectionType.Up;
				case DirectionType.Up:
					return DirectionType.Right;
				case DirectionType.Right:
					return DirectionType.Down;
				case DirectionType.Down:
					return DirectionType.Left;
				default:
					return DirectionType.Up;
			}
		}
	}
}
