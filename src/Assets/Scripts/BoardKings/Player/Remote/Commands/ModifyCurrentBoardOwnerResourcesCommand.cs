/*
 * Applies a resource delta to whoever owns the board now on screen. On the local player's own
 * board it updates PlayerModel and raises PlayerDataChangedSignal. On another player's board it
 * adds the delta to that owner's board data and raises BoardDataUpdatedSignal, so only the
 * matching views refresh.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Player.Remote.Commands
{
    public class ModifyCurrentBoardOwnerResourcesCommand : Command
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
        public BKResource ParamResourceDelta { get; private set; }

        public override void Execute()
        {
            if (BoardModel.IsOwnBoard)
            {
                PlayerModel.ModifyResources(ParamResourceDelta);
                PlayerDataChangedSignal.Dispatch();
            }
            else
            {
                // Changes only the visited owner's board copy, never the local PlayerModel.
                BoardModel.BoardOwner.Resources += ParamResourceDelta;
                BoardDataUpdatedSignal.Dispatch();
            }
        }
    }
}
