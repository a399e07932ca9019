/*
 * Tallies news events for analytics. It holds a duration fixed at construction and six counters.
 * The private setters mean the counters only change through the Increase methods, which the news
 * item types call from their UpdateNewsAnalyticParam overrides.
 */
namespace BoardKings.News
{
    public class NewsAnalyticParams
    {
        public int BuildingsDestroyed { get; private set; }
        public int BuildingsDamaged { get; private set; }
        public int BuildingsOccupied { get; private set; }
        public int Stolen { get; private set; }
        public int PiggyBroken { get; private set; }
        public int InviteAccepted { get; private set; }
        public int Duration { get; private set; }

        public NewsAnalyticParams(int duration)
        {
            Duration = duration;
        }

        public void IncreaseBuildingsDestroyed()
        {
            BuildingsDestroyed++;
        }

        public void IncreaseBuildingsDamaged()
        {
            BuildingsDamaged++;
        }

        public void IncreaseBuildingsOccupied()
        {
            BuildingsOccupied++;
        }

        /// <summary>
        /// Adds the stolen cash amount rather than 1, so Stolen is a running total of cash and not
        /// a count of events.
        /// </summary>
        public void IncreaseBuildingsStolen(int amountStolen)
        {
            Stolen += amountStolen;
        }

        /// <summary>
        /// Like Stolen, this adds the amount taken from the piggy bank, so two thefts of 500 and
        /// 300 leave PiggyBroken at 800.
        /// </summary>
        public void IncreaseBuildingsPiggyBroken(int amountStolen)
        {
            PiggyBroken += amountStolen;
        }
        
        public void IncreaseInviteAccepted()
        {
            InviteAccepted++;
        }
    }
}
