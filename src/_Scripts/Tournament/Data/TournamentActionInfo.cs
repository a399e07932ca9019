/*
 * Tournament action extended with a description text.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentActionInfo : TournamentAction
    {
        public string TournamentActionDescription { get; set; }
    }
}
