/*
 * Signal delivering one BKResource value to its listeners when dispatched.
 */
using BoardKings.Economy;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class PlayerResourcesModifiedSignal: Signal<BKResource>
    {
    }
}
