/*
 * Session event "End_Quest_Completed" that labels its trigger "QuestPanel" or "Quest" from
 * fromQuestPanel. Its optional gem price stays null when omitted.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutQuestCompleted : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutQuestCompleted(bool fromQuestPanel, int? priceGems = null)
            : base("End_Quest_Completed")
        {
            TriggeredBy = fromQuestPanel ? "QuestPanel" : "Quest";
            PriceGems = priceGems;
        }

        public string TriggeredBy { get; set; }
        public int? PriceGems { get; set; }
    }
}
