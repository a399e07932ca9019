/*
 * Carries world-space move data and a promise, as dispatched by TransitionMovePlayerCommand.
 */
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class ShowTransitionPlayerMoveSignal : Signal<PlayerWorldPositionMoveData, IPromise>
    {
    }
}
