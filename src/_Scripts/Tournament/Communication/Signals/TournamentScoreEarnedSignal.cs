/*
 * Signal and payload for earned tournament score: the change, the resulting total, and the world
 * position where it happened.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Tournament.Communication.Signals
{
    public class TournamentScoreEarnedSignal : Signal<TournamentScoreEarnedSignalContext>
    {

    }

    public class TournamentScoreEarnedSignalContext
    {
        public long ScoreDelta { get; set; }
        public long Score { get; set; }
        public Vector3 EventLocation { get; set; }
    }
}
