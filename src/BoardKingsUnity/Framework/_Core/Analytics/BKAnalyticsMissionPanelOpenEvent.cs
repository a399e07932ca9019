/*
 * Builds the Quest_Panel_Open analytics event with counts of locked, active and done quests.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsMissionPanelOpenEvent : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsMissionPanelOpenEvent(int lockedQuests, int activeQuests, int doneQuests) : base("Quest_Panel_Open")
        {
            LockedQuests = lockedQuests;
            ActiveQuests = activeQuests;
            DoneQuests = doneQuests;
        }

        /// <summary>
        /// Each count defaults to 0, so a serializer that skips defaults can omit any empty
        /// category.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public int LockedQuests { get; private set; }
        [System.ComponentModel.DefaultValue(0)]
        public int ActiveQuests { get; private set; }
        [System.ComponentModel.DefaultValue(0)]
        public int DoneQuests { get; private set; }
    }
}
