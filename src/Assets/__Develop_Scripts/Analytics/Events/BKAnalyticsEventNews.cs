/*
 * Builds the News event by copying, unchanged from NewsAnalyticParams, the counts of destroyed,
 * damaged and occupied buildings, thefts, broken piggy banks and accepted invites, plus the
 * duration. DefaultValue(0) marks zero as each value's default.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventNews : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public int BuildingsDestroyed { get; private set; }

        [DefaultValue(0)]
        public int BuildingsDamaged { get; private set; }

        [DefaultValue(0)]
        public int BuildingsOccupied { get; private set; }

        [DefaultValue(0)]
        public int Stolen { get; private set; }

        [DefaultValue(0)]
        public int PiggyBroken { get; private set; }

        [DefaultValue(0)]
        public int InviteAccepted { get; private set; }

        [DefaultValue(0)]
        public int Duration { get; private set; }
		
		public BKAnalyticsEventNews( News.NewsAnalyticParams newsAnalyticParam ) : base("News")
		{
			BuildingsDestroyed = newsAnalyticParam.BuildingsDestroyed;
			BuildingsDamaged = newsAnalyticParam.BuildingsDamaged;
			BuildingsOccupied = newsAnalyticParam.BuildingsOccupied;
			Stolen = newsAnalyticParam.Stolen;
			PiggyBroken = newsAnalyticParam.PiggyBroken;
			InviteAccepted = newsAnalyticParam.InviteAccepted;
			Duration = newsAnalyticParam.Duration;
		}
    }
}
