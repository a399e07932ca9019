/*
 * Declares a strange signal passing a ServerResponseAttackThrowDice to listeners.
 */
using BoardKings.Dice.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class ResponseAttackDiceThrowSuccessSignal : Signal < ServerResponseAttackThrowDice >
    {
    }
}
