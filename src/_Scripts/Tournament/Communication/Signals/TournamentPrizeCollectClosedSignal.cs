/*
 * Parameterless Strange signal announcing that prize collect has closed.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Tournament.Communication.Signals
{
    public class TournamentPrizeCollectClosedSignal : Signal
    {

    }
}
