/*
 * Carries a dice response and a promise, the same types that TransitionMovePlayerCommand injects.
 */
using BoardKings.LayoutTransition.Data;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class TransitionMovePlayerSignal : Signal<TransitionThrowDiceResponse, IPromise>
    {
    }
}
