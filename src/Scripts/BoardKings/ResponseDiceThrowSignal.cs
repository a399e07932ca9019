/*
 * Declares a strange signal passing a ServerResponseDiceThrow to listeners.
 */
using BoardKings.Dice.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class ResponseDiceThrowSignal : Signal <ServerResponseDiceThrow>
    {
    }
}
