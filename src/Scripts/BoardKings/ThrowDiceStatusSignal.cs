/*
 * Declares a strange signal passing a ThrowDiceStatusType value to listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class ThrowDiceStatusSignal : Signal<ThrowDiceStatusType>
    {
    }
}
