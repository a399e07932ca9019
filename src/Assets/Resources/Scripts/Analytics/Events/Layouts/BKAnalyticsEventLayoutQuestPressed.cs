/*
 * Session event "End_Quest_Pressed" that stores gemsCost as OriginalPriceGems and gemsPaid as
 * PriceGems; either may be null.
 */
namespace BoardKings.Analytics.Events.Layouts
{
    public class BKAnalyticsEventLayoutQuestPressed : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventLayoutQuestPressed(int? gemsCost, int? gemsPaid)
            : base("End_Quest_Pressed")
        {
            OriginalPriceGems = gemsCost;
            PriceGems = gemsPaid;
        }

        public int? OriginalPriceGems { get; set; }
        public int? PriceGems { get; set; }
    }
}
