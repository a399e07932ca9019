/*
 * Builds the TournamentClaim analytics event from the previous tournament's rank, points and id,
 * plus a prize dictionary keyed by GiftingValuablesType. The tournament type string comes from
 * AnalyticsUtils.TrialTypeAnalyticsString, with the Tournament trial type as the default. The tier
 * and leaderboard id are not set by the constructor, so callers assign them through their public
 * setters afterwards.
 */
using System.Collections.Generic;
using BoardKings.PlayerTrial.Data;
using BoardKings.Trial.Data;
using BoardKings.Utils;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTournamentClaim : BaseBKAnalyticsSessionEvent
    {

        public BKAnalyticsEventTournamentClaim(int tournamentRank, int tournamentPoints, Dictionary<GiftingValuablesType, long> prizeDictionary, string tournamentId, TrialTypes trialType = TrialTypes.Tournament)
            : base("TournamentClaim")
        {
            PreviousTournamentRank = tournamentRank;
            PreviousTournamentPoints = tournamentPoints;
            // The caller's dictionary is stored by reference, so later changes to it also change
            // what this event holds.
            PrizeTypeAmount = prizeDictionary;
            PreviousTournamentID = tournamentId;
            TournamentType = AnalyticsUtils.TrialTypeAnalyticsString(trialType);
        }

        public int PreviousTournamentRank { get; private set; }
        public int PreviousTournamentPoints { get; private set; }
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentTier { get; set; }
        public Dictionary<GiftingValuablesType, long> PrizeTypeAmount { get; private set; }
        public string PreviousTournamentID { get; private set; }
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentLeaderBoardID { get; set; }
        public string TournamentType { get; set; }
    }



}
