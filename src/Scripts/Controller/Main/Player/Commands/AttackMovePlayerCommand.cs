/*
 * Works out how far an attack move goes from the dice values in the server's attack response, then
 * passes the finished move and the injected promise to ShowPlayerMoveSignal. The roll total comes
 * from the base command. When the response carries an owned board state, the walk is cut short at
 * the first airport tile ahead, so the move ends on that airport.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Player.Signals;
using strange.extensions.promise.api;

namespace BoardKings.Player.Commands
{
    public class AttackMovePlayerCommand : BaseMovePlayerCommand
    {
        [Inject]
        public ShowPlayerMoveSignal ShowPlayerMoveSignal {get; private set;}

        [Inject]
        public ServerResponseAttackThrowDice ParamServerResponseThrowDice { get; private set; }

        [Inject]
        public IPromise ParamMovePlayerPromise { get; private set; }

        protected override byte GetTileTranveresedAmount(IList<byte> diceResults)
        {
            var rollVal = base.GetTileTranveresedAmount(diceResults);

            if (ParamServerResponseThrowDice.OwnedBoardState == null)
            {
                return rollVal;
            }

            // Walks ahead one tile at a time from the current index, wrapping modulo
            // PathTileCount: on a 20-tile path at index 18 with a roll of 3 the visited tiles are
            // 19, 0 and 1, and an airport at 0 makes the method return 2.
            var currentIndex = PlayerModel.CurrentOnBoardIndex;
	        for (byte i = 1; i <= rollVal; i++)
	        {
		        currentIndex = (byte)((currentIndex + 1) % BoardModel.PathTileCount);
		        if (BoardModel.GetAttachedBuilding(currentIndex).BuildingData.Type == BuildingType.Airport)
		        {
			        return i;
		        }
	        }

	        return rollVal;
        }

        protected override void OnMoveCreated(PlayerMoveData resultPlayerMoveData)
        {
            ShowPlayerMoveSignal.Dispatch(resultPlayerMoveData, ParamMovePlayerPromise);
        }

        protected override IList<byte> GetDiceResult()
        {
            return ParamServerResponseThrowDice.DiceResults;
        }
    }
}
