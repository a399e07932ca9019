using BoardKings.Core;

namespace BoardKings.Grid
{
	public interface IGridModel
	{
		GridData Data { get; }
		Point GridCenter { get; }

		GridCellData GetGridCell(Point gridPosition);
		GridCellData GetGridCell(int x, int z);
	}
}
