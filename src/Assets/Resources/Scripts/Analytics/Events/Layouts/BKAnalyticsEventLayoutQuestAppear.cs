/*
 * Session event named "End_Quest_Appear" with no fields beyond its base.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutQuestAppear : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutQuestAppear()
            : base("End_Quest_Appear")
        { }
    }
}
