/*
 * Adds a score delta, which may be negative, to the owner of the board now on screen. On the
 * player's own board it updates PlayerModel and raises PlayerDataChangedSignal. Otherwise it
 * updates the visited owner's board data and raises BoardDataUpdatedSignal.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Player.Remote.Commands
{
    public class ModifyCurrentBoardOwnerScoreCommand : Command
    {
        [Inject]
        public IPlayerModel PlayerModel { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public BoardDataUpdatedSignal BoardDataUpdatedSignal { get; private set; }

        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        [Inject]
        public int ParamScoreDelta { get; private set; }

        public override void Execute()
        {

            if (BoardModel.IsOwnBoard)
            {
                PlayerModel.Score += ParamScoreDelta;
                PlayerDataChangedSignal.Dispatch();
            }
            else
            {
                BoardModel.BoardOwner.Score += ParamScoreDelta;
                BoardDataUpdatedSignal.Dispatch();
            }
        }
    }
}
