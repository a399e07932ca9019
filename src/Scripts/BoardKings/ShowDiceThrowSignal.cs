/*
 * Strange signal carrying a byte list; DieMediator resets its die's hit counter on each dispatch.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BoardKings.Dice.Signals
{
    public class ShowDiceThrowSignal : Signal <IList <byte>>
    {
    }
}
