/*
 * Base for commands that move the player on the board. Execute adds up the dice, builds the move
 * from the player's current tile, calls OnStepPerformed once per generated step with a 1-based
 * count, and then hands the finished move to OnMoveCreated. Subclasses supply the dice values and
 * may enrich each step before the move is passed on.
 */
using BoardKings.Board;
using BoardKings.Player.Helpers;
using strange.extensions.command.impl;
using System.Collections.Generic;

namespace BoardKings.Player.Commands
{
	public abstract class BaseMovePlayerCommand : Command
	{
		protected BaseMovePlayerCommand()
		{
		}

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }


		public override void Execute()
		{
			byte tilesToMove = this.GetTileTranveresedAmount(GetDiceResult());
			byte currentPosition = this.PlayerModel.CurrentOnBoardIndex;
			PlayerMoveData resultPlayerMoveData = PlayerMovementHelper.GeneratePlayerMoveData(BoardModel, currentPosition, tilesToMove);
			byte tileTraversed = 0;
			for (byte i = 0; i < resultPlayerMoveData.Steps.Count; ++i)
			{
				PlayerStepMoveData currentStepData = resultPlayerMoveData.Steps[i];
				tileTraversed++;
				this.OnStepPerformed(tileTraversed, tilesToMove, currentStepData);
			}

			this.OnMoveCreated(resultPlayerMoveData);
		}

		protected abstract void OnMoveCreated(PlayerMoveData resultPlayerMoveData);

		protected abstract IList<byte> GetDiceResult();

		/// <summary>
		/// Sums the dice in byte arithmetic; for example, 3 and 5 give 8. Because the sum is
		/// unchecked, totals above 255 wrap around.
		/// </summary>
		protected virtual byte GetTileTranveresedAmount(IList<byte> diceResults)
		{
			byte result = 0;
			foreach (byte diceResult in diceResults)
			{
				result += diceResult;
			}
			return result;
		}

		protected virtual void OnStepPerformed(byte tilesTraversedAmount, byte totalToTraverse, PlayerStepMoveData currentStepData)
		{
		}
	}
}
