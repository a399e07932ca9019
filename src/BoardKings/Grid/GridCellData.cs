/*
 * Pairs a grid coordinate with the world position of its cell's center.
 */
using BoardKings.Core;

using UnityEngine;

namespace BoardKings.Grid
{
	public class GridCellData
	{
		public Point Cell;

		public Vector3 WorldPosition;
	}
}
