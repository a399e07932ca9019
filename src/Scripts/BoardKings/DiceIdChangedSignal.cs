/*
 * Declares a strange signal that passes one int to its listeners.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class DiceIdChangedSignal : Signal<int>
    {
    }
}
