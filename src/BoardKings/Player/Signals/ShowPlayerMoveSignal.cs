/*
 * Signal pairing PlayerMoveData with an IPromise, both handed to each listener.
 */
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class ShowPlayerMoveSignal : Signal<PlayerMoveData, IPromise> { }
}
