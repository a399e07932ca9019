/*
 * Serializable tournament state delivered at login: id, scores, remaining times, theme, campaign,
 * bundle data, landmarks, tile type and a prize request chance.
 */
using System;
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Landmarks.Data;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public class TournamentLoginData
    {
        public string TournamentId { get; set; }

        public long TournamentScore { get; set; }

        public long TournamentMinimumScore { get; set; }

        public string TournamentDescription { get; set; }

        /// <summary>
        /// Durations in this class are whole seconds stored as ints, matching their names.
        /// </summary>
        public int TournamentRemainingTimeInSeconds { get; set; }

        public int ShowTournamentBarTimerInSeconds { get; set; }

        public bool InTournamentLeaderboard { get; set; }

        public int DamageType { get; set; }

        public int OccupyType { get; set; }

        /// <summary>
        /// Nullable, so login data can carry no theme id.
        /// </summary>
        public byte? ThemeId { get; set; }

        public TournamentCampaign Campaign { get; set; }

        public TournamentBundleData TournamentBundleData { get; set; }

        public List<LandmarkData> Landmarks { get; set; }

        public CrmTileType CrmTileType { get; set; }

        public int ClaimRaffleRemainingTimeInSeconds { get; set; }

        public float ChanceToRequestPrize { get; set; }
    }
}
