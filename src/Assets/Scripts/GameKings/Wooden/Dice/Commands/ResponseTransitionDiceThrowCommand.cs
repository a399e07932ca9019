/*
 * Forwards the throw-dice response injected as this command's parameter, unchanged, into the
 * signal that starts the transition dice flow.
 */
using BoardKings.Dice.Signals;
using BoardKings.LayoutTransition.Data;
using strange.extensions.command.impl;

namespace BoardKings.Dice.Commands
{
    public class ResponseTransitionDiceThrowCommand : Command
    {
        #region Setup

        [Inject]
        public StartTransitionDiceFlowSignal StartTransitionDiceFlowSignal { get; private set; }

        [Inject]
        public TransitionThrowDiceResponse ParamThrowDiceResponse { get; private set; }

        #endregion

        #region Execute

        public override void Execute() 
        {
            // The response is passed on without checks, so the flow receives exactly what was
            // injected.
            StartTransitionDiceFlowSignal.Dispatch(ParamThrowDiceResponse);
        }
        #endregion
    }
}
