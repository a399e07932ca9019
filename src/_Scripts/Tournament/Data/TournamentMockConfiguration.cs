/*
 * Serializable trial mock settings extended with three tournament switches: send a completed
 * tournament, send a future one, and mark the completed tournament's prize as claimed.
 */
using BoardKings.Trial.Mock;
using System;
using BoardKings.Tournament.Data;
using BoardKings.Utils.Extensions;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentMockConfiguration : TrialMockConfiguration
    {
        public bool SendCompletedTournament { get; set; }

        public bool SendFutureTournament { get; set; }

        public bool CompleteTournamentPrizeClaimed { get; set; }
    }
}
