/*
 * Serializable pairing of a tournament action with the player's score, the tournament id and
 * leaderboard membership.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentActionData
    {
        public TournamentAction TournamentAction { get; set; }

        public long TournamentScore { get; set; }

        public string TournamentId { get; set; }

        public bool InTournamentLeaderboard { get; set; }
    }
}
