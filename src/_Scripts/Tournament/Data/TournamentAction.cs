/*
 * Serializable tournament action: its name, trigger id and points awarded; the enum type property
 * is marked obsolete.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentAction
    {
        [Obsolete]
        public TournamentActionType TournamentActionType { get; set; }

        public string ActionName { get; set; }

        public int EventTrigger { get; set; }

        public int Points { get; set; }
    }
}
