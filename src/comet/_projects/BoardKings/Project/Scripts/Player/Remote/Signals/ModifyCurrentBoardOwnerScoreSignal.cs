/*
 * Signal delivering a single int value to its listeners when dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Player.Remote.Signals
{
    public class ModifyCurrentBoardOwnerScoreSignal : Signal<int> { }
}
