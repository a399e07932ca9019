/*
 * Grid geometry service that holds the current GridData and derives the half cell size, the far
 * corner and the center cell from it. It converts between cell coordinates and world positions on
 * the x–z plane. It starts from the configured GridData after injection and is re-initialized only
 * when given values differ. Cells are created lazily and cached, and each re-initialization
 * repositions every cached cell in place, so previously returned GridCellData objects follow the
 * new layout.
 */
using System;
using System.Collections.Generic;

using BoardKings.Core;
using BoardKings.Utils;
using BoardKings.Game.Configuration;
using MideRel.Configuration;
using MideRel.Configuration.Interfaces;
using UnityEngine;

namespace BoardKings.Grid
{
	public class GridModel: IGridModel
	{
		const string OUT_OF_GRID_ERROR_FORMAT = "The provided position is outside of the grid {0}";

		IDictionary<Point, GridCellData> _gridCache = new Dictionary<Point, GridCellData>();

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		float _cellHalfExtents;

		public Vector3 EndPosition { get; private set; }

		public GridData Data { get; private set; }

		public Point GridCenter { get; private set; }

		[PostConstruct]
		public void PostInjection()
		{
			Data = new GridData();
			GridData grid = ConfigurationManager.GetConfiguration<BoardKingsConfiguration>().GridData;
			Initialize(grid.StartPosition, grid.CellSize, grid.Rows, grid.Columns);
		}

		public bool Initialize(Vector3 startPosition, float cellSize, int rows, int columns)
		{
			// Unchanged data returns false and skips recomputation; a fresh Data starts at zero
			// values, so a configuration equal to those leaves the derived values uncomputed.
			if(!Data.IsChanged(rows,columns,cellSize,startPosition))
				return false;

			Data.CellSize = cellSize;
			Data.Rows = rows;
			Data.Columns = columns;
			Data.StartPosition = startPosition;

			RecalculateSizes();

			return true;
		}

		public GridCellData GetGridCell(Point gridPosition)
		{
			GridCellData cell = null;

			if(_gridCache.TryGetValue(gridPosition, out cell))
				return cell;

			Vector3 position = CalculateGridWorldPosition(gridPosition);

			cell = new GridCellData
			{
				Cell = gridPosition, WorldPosition = position
			};

			_gridCache[gridPosition] = cell;

			return cell;
		}

		public Vector3 GetAlignedWorldPosition(GridCellData cell, AlignmentType alignement = AlignmentType.Center)
		{
			if(alignement == AlignmentType.Center)
				return cell.WorldPosition;

			Vector3 returnValue = cell.WorldPosition;

			switch(alignement)
			{
				case AlignmentType.TopRight:
					// Corners shift the center by half a cell on x and z; with cell size 2,
					// TopRight adds (1, 0, 1).
					return returnValue + new Vector3(_cellHalfExtents, 0, _cellHalfExtents);
				case AlignmentType.BottomRight:
					return returnValue + new Vector3(_cellHalfExtents, 0, -_cellHalfExtents);
				case AlignmentType.BottomLeft:
					return returnValue + new Vector3(-_cellHalfExtents, 0, -_cellHalfExtents);
				case AlignmentType.TopLeft:
					return returnValue + new Vector3(-_cellHalfExtents, 0, _cellHalfExtents);
				default:
					return cell.WorldPosition;
			}
		}

		Vector3 CalculateGridWorldPosition(Point gridPosition)
		{
			// Y stays 0 whatever the start position's y is. Example: start (0,0,0), cell size 2
			// and cell (1,3) give x = 0 + 2 + 1 = 3 and z = 0 + 6 + 1 = 7.
			Vector3 position = Vector3.zero;
			position.x = Data.StartPosition.x + gridPosition.x * Data.CellSize + _cellHalfExtents;
			position.z = Data.StartPosition.z + gridPosition.y * Data.CellSize + _cellHalfExtents;

			return position;
		}

		public GridCellData GetGridCell(int x, int z)
		{
			return GetGridCell(new Point(x, z));
		}

		public Point WorldToGrid(Vector3 position)
		{
			if(!position.x.InBetween(Data.StartPosition.x, EndPosition.x) ||
				!position.z.InBetween(Data.StartPosition.z, EndPosition.z))
				throw new ArgumentOutOfRangeException("position", string.Format(OUT_OF_GRID_ERROR_FORMAT, position));

			// Floors the offset measured in cells: with start x 0 and cell size 2, x 3.5 gives
			// column 1.
			var gridCoordinates = new Point(Mathf.FloorToInt((position.x - Data.StartPosition.x) / Data.CellSize), Mathf.FloorToInt((position.z - Data.StartPosition.z) / (Data.CellSize)));

			return gridCoordinates;
		}

		void RecalculateSizes()
		{
			_cellHalfExtents = Data.CellSize * 0.5f;
			EndPosition = Data.StartPosition + Vector3.forward * Data.CellSize * Data.Rows + Vector3.right * Data.CellSize * Data.Columns;
			// Middle cell, rounded down: 5 columns and 4 rows give (2, 2).
			GridCenter = new Point(Mathf.FloorToInt(Data.Columns * 0.5f), Mathf.FloorToInt(Data.Rows * 0.5f));

			// Cached cells are never dropped, only moved, even when the grid shrinks.
			if(_gridCache.Count > 0)
				foreach(KeyValuePair<Point, GridCellData> pair in _gridCache)
					pair.Value.WorldPosition = CalculateGridWorldPosition(pair.Key);
		}
	}
}
