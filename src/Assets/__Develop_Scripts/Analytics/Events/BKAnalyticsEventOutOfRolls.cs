/*
 * Out_Of_Rolls event with no fields beyond the base event.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventOutOfRolls : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventOutOfRolls() : base("Out_Of_Rolls")
        {
        }
    }
}
