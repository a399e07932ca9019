/*
 * Strange signal that hands one ServerResponseAttackThrowDice payload to each listener.
 */
using BoardKings.Dice.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
    public class AttackMovePlayerFinishedSignal : Signal<ServerResponseAttackThrowDice> { }
}
