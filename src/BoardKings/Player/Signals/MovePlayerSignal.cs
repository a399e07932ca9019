/*
 * Signal passing a dice-throw response, a string and an IPromise to listeners, in that order.
 */
using BoardKings.Dice.Communication;
using strange.extensions.promise.api;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class MovePlayerSignal : Signal<ServerResponseDiceThrow, string, IPromise> { }
}
