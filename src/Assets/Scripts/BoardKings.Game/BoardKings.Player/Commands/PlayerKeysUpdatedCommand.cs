/*
 * Reacts to a change in the player's key count. When keys have gone up on the player's own board,
 * it repairs a damaged piggy bank and announces the building data change.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Building.Signals;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.Player.Commands
{
	/// <summary>
	/// Handles cases when a player's key amount changes.
	/// </summary>
	public class PlayerKeysUpdatedCommand : Command
	{
		public PlayerKeysUpdatedCommand()
		{
		}

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public BuildingDataChangedSignal BuildingDataChangedSignal { get; private set; }

		[Inject]
		public long ParamOldKeysAmount { get; private set; }


		public override void Execute()
		{
			// Only a rise in keys continues. For example, 100 rising to 150 proceeds, while 150
			// staying at 150 or falling to 120 returns.
			if (this.ParamOldKeysAmount >= this.PlayerModel.Keys)
			{
				return;
			}

			TryFixPiggyBank();
		}

		private void TryFixPiggyBank()
		{
			BuildingTileData buildingTileData = this.BoardModel.GetFirstBuilding(BuildingType.PiggyBank);
			// A repair needs a piggy bank on the board, the bank to be damaged, and the board to
			// be the player's own.
			bool isPiggyBankDamaged = buildingTileData != null && buildingTileData.BuildingData.IsDamaged && BoardModel.IsOwnBoard;

			if (!isPiggyBankDamaged)
			{
				return;
			}

			buildingTileData.BuildingData.IsDamaged = false;

			BuildingDataChangedSignal.Dispatch();
		}
	}
}
