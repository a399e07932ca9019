/*
 * A grid built from a start, cell size, rows and columns; cells are looked up by point or by x and
 * z.
 */
using BoardKings.Core;
using UnityEngine;

namespace BoardKings.Grid
{
	public interface IGridModel
	{
		GridData Data { get; }
		Point GridCenter { get; }

		bool Initialize(Vector3 startPosition, float cellSize, int rows, int columns);
		GridCellData GetGridCell(Point gridPosition);
		GridCellData GetGridCell(int x, int z);
	}
}
