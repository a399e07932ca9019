/*
 * Turns a normal dice throw from the server into a move on the player's board. It fills each step
 * with the pass-by bonuses for that step, adds the landing bonus to the final step, and stamps
 * every step with the move action token. It then dispatches the move together with the caller's
 * promise so the move can be shown.
 */
using BoardKings.Dice.Communication;
using BoardKings.Economy;
using BoardKings.Player.Commands;
using BoardKings.Player.Signals;
using strange.extensions.promise.api;
using System.Collections.Generic;

namespace BoardKings.Player.Commands
{
	public class MovePlayerCommand : BaseMovePlayerCommand
	{
		public MovePlayerCommand()
		{
		}

		[Inject]
		public ShowPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }

		[Inject]
		public ServerResponseDiceThrow ParamServerResponseDiceThrow { get; private set; }

        [Inject]
        public string ParamMoveActionToken { get; private set; }

        [Inject]
        public IPromise ParamMovePlayerPromise { get; private set; }


        public override void Execute()
		{
            // The base call builds and dispatches the move before IsMoving is set;
            // MovePlayerFinishedCommand clears the flag again.
            base.Execute();
            this.PlayerModel.IsMoving = true;
        }

		protected override void OnStepPerformed(byte tilesTraversedAmount, byte totalToTraverse, PlayerStepMoveData currentStepData)
		{
			// Steps are counted from 1, so step n uses PassbyBonuses[n-1]. PassbyBonuses therefore
			// needs an entry for every generated step.
			int bonusesIndex = tilesTraversedAmount - 1;
			List<BKResource> resourcesForIndex = this.ParamServerResponseDiceThrow.PassbyBonuses[bonusesIndex];

			BKResource resultResources = new BKResource();
			foreach (BKResource resource in resourcesForIndex)
			{
				resultResources = resultResources + resource;
			}

			currentStepData.ResourceEarned = resultResources;

			// Only the step whose count equals the dice total gets LandedTileBonus. For example,
			// with a roll of 7, step 7 receives PassbyBonuses[6] plus the landing bonus.
			if (tilesTraversedAmount == totalToTraverse)
			{
				currentStepData.ResourceEarned += ParamServerResponseDiceThrow.LandedTileBonus;
			}

            currentStepData.MoveToken = ParamMoveActionToken;
        }

		protected override void OnMoveCreated(PlayerMoveData resultPlayerMoveData)
		{
			this.ShowPlayerMoveSignal.Dispatch(resultPlayerMoveData, ParamMovePlayerPromise);
		}

		protected override IList<byte> GetDiceResult()
		{
			return this.ParamServerResponseDiceThrow.DiceResults;
		}
	}
}
