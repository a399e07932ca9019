/*
 * StrangeIoC signal that hands a FreeEconomyPerksContext to its listeners when dispatched.
 */
using BoardKings.FreeEconomy;
using strange.extensions.signal.impl;
using BoardKings.LevelUp.Communication;

namespace BoardKings.Game.Signals
{
    public class FreeEconomyPerkStartedSignal : Signal<FreeEconomyPerksContext>
    {
    }
}
