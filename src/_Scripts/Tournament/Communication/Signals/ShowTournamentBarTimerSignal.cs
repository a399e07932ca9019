/*
 * Strange signal that dispatches a TimeSpan for the tournament bar timer.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Tournament.Communication.Signals
{
    public class ShowTournamentBarTimerSignal : Signal<TimeSpan>
    {
    }
}
