/*
 * Serializable holder of three tournament description texts.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentDescriptionData
    {
        public string TournamentDescription1 { get; set; }

        public string TournamentDescription2 { get; set; }

        public string TournamentDescription3 { get; set; }
    }
}
