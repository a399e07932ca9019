/*
 * Holds a grid's row count, column count, cell size and origin, and tells whether given values
 * differ from them.
 */
using System;

using UnityEngine;

namespace BoardKings.Grid
{
	[Serializable]
	public class GridData
	{
		public int Rows { get; set; }
		public int Columns { get; set; }
		public float CellSize { get; set; }
		public Vector3 StartPosition { get; set; }

		public bool IsChanged(int rows,int columns,float cellSize, Vector3 startPosition)
		{
			// Cell size compares through Mathf.Approximately; the counts compare exactly.
			return  StartPosition != startPosition || !Mathf.Approximately(CellSize, cellSize) || Columns != columns || Rows != rows;
		}
	}
}
