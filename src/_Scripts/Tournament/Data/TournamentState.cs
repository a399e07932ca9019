/*
 * Serializable state of one tournament: id, name, state type, start time and whether its prize was
 * claimed.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentState
    {
        public string TournamentId { get; set; }

        public string TournamentName { get; set; }

        public TournamentStateType State { get; set; }

        public long TournamentStartTime { get; set; }

        public bool PrizeClaimed { get; set; }
    }
}
