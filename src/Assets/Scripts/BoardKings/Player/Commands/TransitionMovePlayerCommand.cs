/*
 * Forwards the move data from an injected dice response, together with the injected promise, to
 * ShowTransitionPlayerMoveSignal.
 */
using BoardKings.LayoutTransition.Data;
using BoardKings.Player.Signals;
using strange.extensions.command.impl;
using strange.extensions.promise.api;

namespace BoardKings.Player.Commands
{
    public class TransitionMovePlayerCommand : Command
    {
        [Inject]
        public ShowTransitionPlayerMoveSignal ShowPlayerMoveSignal { get; private set; }
        
        [Inject]
        public TransitionThrowDiceResponse ParamThrowDiceResponse { get; private set; }
        
        [Inject]
        public IPromise ParamMovePlayerPromise { get; private set; }

        public override void Execute()
        {
            // The promise is passed on as is; this command never resolves it itself.
            ShowPlayerMoveSignal.Dispatch(ParamThrowDiceResponse.MoveData, ParamMovePlayerPromise);
        }
    }
}
