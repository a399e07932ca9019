/*
 * Lays out a square loop of path tiles on the grid and writes them into the board model. It then
 * turns each run of consecutive path tiles linked to one building into a square building footprint
 * beside the path. BuildRectangularPathTiles must run before BuildRectangularBuildingTiles, which
 * reads each path tile's build direction and grid cell back from the model. DistributeMingleTiles
 * later stamps a tile type onto path tiles by index. Helper methods map each side direction to its
 * side length, its perpendicular step and the facing of its buildings.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Core;
using BoardKings.Grid;
using BoardKings.Path.Data;
using BoardKings.Mingleboard.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Board.Services
{
	public class GridBuilderService : IGridBuilderService
	{
		const int MIN_BUILDING_SIZE = 1;
		const float RECTANGLE_SIDE_RATIO = .25f;
		
		[Inject]
		public IGridModel GridModel { get; private set; }
		[Inject]
		public IBoardModel BoardModel { get; private set; }
						
		private bool _isInitialized;
		private Point _boardShape;
		private Point _boardShapeHalfExtents;

		public void Initialize(IBoardModel boardModel = null, IGridModel gridModel = null)
		{
			if (boardModel != null)
				BoardModel = boardModel;
			
			if (gridModel != null)
				GridModel = gridModel;

			if (_isInitialized)
				return;

			_isInitialized = true;
		}

		public void BuildRectangularPathTiles(BoardKings.Board.Data.BoardData boardData)
		{
			//Get board shape. Each side of the square board holds a quarter of the path tiles
			_boardShape = Point.One * Mathf.FloorToInt( boardData.Tiles.Count * RECTANGLE_SIDE_RATIO );
			_boardShapeHalfExtents = _boardShape * 0.5f;

			var boardCenter = GridModel.GridCenter;
			// Each placement moves the cursor before reading the cell, so the first tile lands one
			// step away from this start cell.
			var cursor = new Point( boardCenter.x + _boardShapeHalfExtents.x, boardCenter.y - _boardShapeHalfExtents.y);

			// Numbering starts at 1 and wraps modulo the tile count. With 20 tiles the shape is 5
			// by 5, and four sides of 5 give 20 placements numbered 1 to 19 and then 0, so tile 0
			// is the last one placed.
			byte pathTileIndex = 1;

			//Selects direction on a counter clockwise order starting from the start point
			for ( DirectionType direction = DirectionType.Left; direction <= DirectionType.Down; direction++ )
			{
				var directionOffset = Point.GetDirectionPointFromType( direction );
				// Horizontal sides take the shape's x and vertical sides its y; here both equal
				// the same quarter of the tile count.
				var maxDirectionValue = GetDirectionMaxValue( direction, ref _boardShape );

				for (var i=0; i < maxDirectionValue; i++)
				{
					//move cursor each time
					cursor += directionOffset;

					//Every cycle is a new pathtile and it is a new cell
					var cell = GridModel.GetGridCell( cursor );
					var pathTile = new PathTileViewData
					{
						PathTileIndex = pathTileIndex,
						PathTile = boardData.Tiles[pathTileIndex],
						GridCell = cell,
						BuildDirection = direction,
						// If it is the last cell on the direction side, the facing direction will be the direction for the next side, otherwise is the same as direction.
						FacingDirection = i == maxDirectionValue - 1 ? DirectionTypeUtils.LoopNextDirection(direction) : direction
					};
					BoardModel.SetPathTile(pathTileIndex, pathTile);
					pathTileIndex = (byte)( ( pathTileIndex + 1 ) % boardData.Tiles.Count );
				}
			}
		}

		public void BuildRectangularBuildingTiles(BoardKings.Board.Data.BoardData boardData)
		{
			var buildingTiles = CreateBuildingTiles( boardData.Buildings );
			var pathBuildingIndexes = new Dictionary<byte, byte>();
			BuildingTileData currentBuildingTile = null;
			PathTileViewData startTile = null;

			var tileCount = (byte)boardData.Tiles.Count;
			// A run of consecutive path tiles linked to one building sets the side length of that
			// building's square footprint. The cells are applied when a different building starts
			// or when the last tile is reached.
			int currentBuildingSize = MIN_BUILDING_SIZE;
			for (byte i = 0; i < tileCount; i++)
			{
				var pathTileData = BoardModel.GetPathTile( i );
				var tileData = boardData.Tiles[ ( int ) i ];
				var buildingTile = buildingTiles[ tileData.LinkedBuildingIndex ];

				// This is rewritten for every tile in the run, so the building keeps the facing
				// derived from the last tile linked to it.
				buildingTile.FacingDirection = GetBuildingDirection( pathTileData.BuildDirection );

				// A different BuildingTileData reference starts a new run, and the previous
				// building's cells are applied first.
				if ( currentBuildingTile != buildingTile )
				{
					if(currentBuildingTile != null) ApplyBuildingCells( currentBuildingTile, startTile, currentBuildingSize, GridModel );
					currentBuildingTile = buildingTile;
					currentBuildingSize = MIN_BUILDING_SIZE;
					startTile = pathTileData;

					// A one-tile run on the last tile is applied here, because no later tile will
					// close it.
					if (i == tileCount - 1) ApplyBuildingCells( currentBuildingTile, startTile, currentBuildingSize, GridModel );
				}
				else
				{
					currentBuildingSize ++;
					if (i == tileCount - 1) ApplyBuildingCells( currentBuildingTile, startTile, currentBuildingSize, GridModel );
				}

				pathBuildingIndexes.Add(i, tileData.LinkedBuildingIndex);
			}

			BoardModel.SetBuildingTiles( buildingTiles, pathBuildingIndexes );
		}
		
		public void DistributeMingleTiles()
		{
			IList<RemotePathTileData> tileTypesDistribution = BoardModel.CurrenMingleTileTypeDistribution;
			// A null or empty distribution leaves every path tile's type unchanged; otherwise
			// entry i is written onto path tile i.
			if ( tileTypesDistribution.IsNullOrEmpty() )
				return;

			for (byte i = 0; i < tileTypesDistribution.Count; i++)
			{
				var tileTypeData = tileTypesDistribution[(byte)i];
				var boardCell = BoardModel.GetPathTile(i);
				boardCell.MingleTileType = tileTypeData.Type;
			}
		}

		private IList<BuildingTileData> CreateBuildingTiles(List<BuildingData> buildings)
		{
			var buildingTiles = new List< BuildingTileData >();
			for ( int i = 0; i < buildings.Count; i++ )
				buildingTiles.Add( new BuildingTileData() { BuildingIndex = ( byte ) i, BuildingData = buildings[ i ] } );
			
			return buildingTiles;
		}

		private void ApplyBuildingCells( BuildingTileData target, PathTileViewData startPathTile, int buildingSize, IGridModel gridModel)
		{
			// The footprint is buildingSize by buildingSize. Rows advance along the path's build
			// direction, and each row uses offsets of 1 to buildingSize perpendicular steps, so
			// the path cell itself is excluded. For size 2 from cell c, with p the perpendicular
			// step and m the move step, the cells are c+p, c+2p, c+m+p and c+m+2p.
			var stepDirection = GetPerpendicularDirection( startPathTile.BuildDirection );
			var moveDirection = Point.GetDirectionPointFromType( startPathTile.BuildDirection );
			var cursor = startPathTile.GridCell.Cell;

			for ( int i = 0; i < buildingSize; i++ )
			{
				for ( int j = 0; j < buildingSize; j++ )
					target.GridCells.Add( gridModel.GetGridCell( cursor + ( stepDirection * ( j + 1 ) ) ) );

				cursor += moveDirection;
			}
		}

		/// <summary>
		/// Maps each side direction to the step toward the building side; any other value yields
		/// the zero point, so no perpendicular offset is applied.
		/// </summary>
		private Point GetPerpendicularDirection(DirectionType direction)
		{
			switch ( direction )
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
					return new Point( 0, 0 );
			}
		}

		/// <summary>
		/// Mapping is Left to Up, Up to Right, Right to Down and Down to Left, with Up for any
		/// other value.
		/// </summary>
		private DirectionType GetBuildingDirection(DirectionType direction)
		{
			switch ( direction )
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

		/// <summary>
		/// The ref only passes the point without copying it; the point is not modified.
		/// </summary>
		private int GetDirectionMaxValue( DirectionType direction, ref Point maxPoint )
		{
			if ( direction == DirectionType.Left || direction == DirectionType.Right )
				return maxPoint.x;
			return maxPoint.y;
		}
	}
}
