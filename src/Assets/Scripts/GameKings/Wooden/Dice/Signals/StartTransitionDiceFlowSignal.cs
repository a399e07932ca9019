/*
 * Signal that ResponseTransitionDiceThrowCommand dispatches with the response to start the
 * transition dice flow.
 */
using BoardKings.LayoutTransition.Data;
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class StartTransitionDiceFlowSignal : Signal<TransitionThrowDiceResponse>
    { }
}
