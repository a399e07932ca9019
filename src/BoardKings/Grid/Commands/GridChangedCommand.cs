
/*
 * Reapplies an injected GridData to the grid model. Nothing happens when none is injected, and the
 * model itself ignores data equal to its current values.
 */
using strange.extensions.command.impl;

namespace BoardKings.Grid.Commands
{
	public class GridChangedCommand: Command
	{
		[Inject]
		public IGridModel Grid { get; private set; }

		[Inject]
		public GridData GridData { get; private set; }

		#region implemented abstract members of Command

		public override void Execute()
		{
			if(GridData == null)
				return;

			Grid.Initialize(GridData.StartPosition, GridData.CellSize, GridData.Rows,GridData.Columns);

		}

		#endregion
	}
}
