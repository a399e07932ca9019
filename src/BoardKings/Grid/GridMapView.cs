/*
 * Scene view of a grid whose serialized rows, columns and cell size are drawn as yellow gizmo
 * lines starting at the transform's position. Initialize overwrites those fields and the position
 * from a GridData. FireGridModified packs the current values into a fresh GridData and dispatches
 * it on GridModified.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Grid
{
	public class GridMapView : EventView
	{
		[SerializeField]
		float _cellSize;

		[SerializeField]
		int _rows;

		[SerializeField]
		int _columns;

		GridData _originalData;

		public GridMapView()
		{
			GridModified = new Signal<GridData>();
		}

		public int Rows { get { return _rows; } }
		public float CellSize { get { return _cellSize; } }
		public int Columns { get { return _columns; } }

		public Signal<GridData> GridModified { get; private set; }

		public void Initialize(GridData data)
		{
			transform.position = data.StartPosition;
			_cellSize = data.CellSize;
			_columns = data.Columns;
			_rows = data.Rows;
			_originalData = data;

		}

		void OnDrawGizmos()
		{
			Gizmos.color = Color.yellow;

			var gridOrigin = transform.position;
			var horizontalLine = Vector3.forward * _cellSize * _columns;
			var verticalLine = Vector3.right * _cellSize * _rows;

			// Draws one line per row; each line spans all columns along z and steps along x by one
			// cell.
			for(int i = 0; i < _rows; i++)
			{
				Gizmos.DrawLine(gridOrigin, gridOrigin + horizontalLine);
				gridOrigin.x += _cellSize;
			}

			gridOrigin = transform.position;

			for(int i = 0; i < _columns; i++)
			{
				Gizmos.DrawLine(gridOrigin, gridOrigin + verticalLine);
				gridOrigin.z += _cellSize;
			}
		}

		void FireGridModified()
		{
			GridModified.Dispatch(new GridData
				{
					CellSize = _cellSize,Columns = _columns,Rows = _rows,StartPosition = transform.position
				});
		}

		bool IsChanged(GridData againstData)
		{
			// With no data to compare against, this reports no change.
			if(againstData == null)
				return false;

			return againstData.IsChanged(_rows,_columns,_cellSize,transform.position);
		}
	}
}
