/*
 * Serializable campaign holding its tournaments' states, an end time, action descriptions and
 * description texts.
 */
using System;
using System.Collections.Generic;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentCampaign
    {
        public List<TournamentState> Tournaments { get; set; }

        public long EndEventTime { get; set; }

        public List<TournamentActionInfo> TournamentActionsInfo { get; set; }

        public TournamentDescriptionData TournamentDescriptionData { get; set; }
    }
}
