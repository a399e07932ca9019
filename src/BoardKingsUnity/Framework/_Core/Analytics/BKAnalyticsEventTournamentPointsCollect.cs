/*
 * Builds the TournamentPointsCollect analytics event from a free-form trigger string, the points
 * earned and the trial type. The trial type defaults to Tournament and is converted to text by
 * AnalyticsUtils.TrialTypeAnalyticsString.
 */
using BoardKings.Trial.Data;
using BoardKings.Utils;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventTournamentPointsCollect : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventTournamentPointsCollect(string trigger, int pointsEarned, TrialTypes trialType = TrialTypes.Tournament)
            : base("TournamentPointsCollect")
        {
            TriggeredBy = trigger;
            PointsEarned = pointsEarned;
            TournamentType = AnalyticsUtils.TrialTypeAnalyticsString(trialType);
        }

        public string TriggeredBy { get; private set; }
        public int PointsEarned { get; private set; }
        public string TournamentType { get; private set; }
    }




}
