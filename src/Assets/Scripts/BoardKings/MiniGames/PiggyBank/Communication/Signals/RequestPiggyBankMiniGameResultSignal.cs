/*
 * Signal carrying one float, the piggy bank result the player chose.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Signals
{
    public class RequestPiggyBankMiniGameResultSignal : Signal<float>
    {
        
    }
}
