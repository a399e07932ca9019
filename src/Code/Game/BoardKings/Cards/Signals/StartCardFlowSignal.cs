/*
 * Signal carrying a ServerResponseDiceThrow to start the card flow.
 */
using BoardKings.Dice.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Cards.Signals
{
    public class StartCardFlowSignal : Signal<ServerResponseDiceThrow> {}
}
