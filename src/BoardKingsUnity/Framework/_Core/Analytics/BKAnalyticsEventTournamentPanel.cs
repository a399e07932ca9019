/*
 * Builds the Tournament_Panel analytics event for a panel visit, with five view counters and three
 * state flags passed to the constructor as read-only values. The current and previous tournament
 * details (leaderboard ids, ranks, tiers, previous id and points) are nullable public properties
 * with null defaults. The caller sets them after construction, and any left unset stay null.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTournamentPanel : BaseBKAnalyticsSessionEvent
    {

        public BKAnalyticsEventTournamentPanel(int completedViews, int fullResultsViews, int futureTournamentViews, int currentViews,
            int tournamentInformation, bool isClaimed, bool isCompleted, bool isComingUp) :
            base("Tournament_Panel")
        {
            CompletedViews = completedViews;
            FullResultsViews = fullResultsViews;
            FutureTournamentViews = futureTournamentViews;
            CurrentViews = currentViews;
            TournamentInformation = tournamentInformation;
            IsClaimed = isClaimed;
            IsCompleted = isCompleted;
            IsComingUp = isComingUp;
        }

        /// <summary>
        /// Ranks and points are int? so an unknown value is null rather than 0, which would look
        /// like a real rank or score.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string CurrentTournamentLeaderboardID { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? CurrentTournamentRank { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public string CurrentTournamentTier { get; set; }
        public int CompletedViews { get; private set; }
        public int FullResultsViews { get; private set; }
        public int FutureTournamentViews { get; private set; }
        public int CurrentViews { get; private set; }
        public int TournamentInformation { get; private set; }
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentID { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentLeaderBoardID { get; set; }
        [System.ComponentModel.DefaultValue(null)]
        public int? PreviousTournamentRank { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public string PreviousTournamentTier { get; set; }

        [System.ComponentModel.DefaultValue(null)]
        public int? PreviousTournamentPoints { get; set; }


        /// <summary>
        /// The three flags have no DefaultValue attribute and are always assigned from the
        /// constructor.
        /// </summary>
        public bool IsClaimed { get; private set; }
        public bool IsCompleted { get; private set; }
        public bool IsComingUp { get; private set; }
    }
}
