/*
 * When the shown board is the player's own, its skin becomes the inventory's selected theme; other
 * boards leave the selection untouched.
 */
using strange.extensions.command.impl;

namespace BoardKings.Inventory.Commands
{
	using Board;

	public class UpdateInventoryBoardSelectionCommand : Command
	{
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		public override void Execute()
		{
			if(BoardModel.IsOwnBoard)
			{
				InventoryModel.SelectedThemeId = BoardModel.Skin;
			}
		}
	}

}
