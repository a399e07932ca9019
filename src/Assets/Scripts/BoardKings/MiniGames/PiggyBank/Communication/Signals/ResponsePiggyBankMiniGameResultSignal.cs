/*
 * Signal pairing a piggy bank request with its server response. The piggy bank mediator listens to
 * it to start the hammer.
 */
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Signals
{
    public class ResponsePiggyBankMiniGameResultSignal : Signal<ServerRequestPiggyBankMiniGame,ServerResponsePiggyBankMiniGame>
    {
        
    }
}
