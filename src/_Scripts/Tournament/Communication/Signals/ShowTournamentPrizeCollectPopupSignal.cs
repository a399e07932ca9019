/*
 * Parameterless Strange signal requesting the tournament prize collect popup.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Tournament.Communication.Signals
{
    public class ShowTournamentPrizeCollectPopupSignal : Signal 
    {
        
        
    }
}
