/*
 * Session event named Quest_Panel_Close that records how many quests were completed and which UI
 * action closed the panel. The closing action is taken from the nested CloseTrigger enum and
 * stored as its name.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsMissionPanelCloseEvent : BaseBKAnalyticsSessionEvent
    {
        public enum CloseTrigger
        {
            Inventory,
            Landmarks,
            Exit,
            Shop,
            Map,
            CloseButton
        }

        public BKAnalyticsMissionPanelCloseEvent(int completedQuests, CloseTrigger closeTrigger)
            : base("Quest_Panel_Close")
        {
            TotalQuestsCompleted = completedQuests;
            TriggeredBy = closeTrigger.ToString();

        }

        public string TriggeredBy { get; private set; }

        [DefaultValue(0)]
        public int TotalQuestsCompleted { get; private set; }
    }
}
