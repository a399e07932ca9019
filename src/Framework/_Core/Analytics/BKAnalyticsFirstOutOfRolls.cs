/*
 * Defines the Out_Of_Rolls_First event, which carries only its name.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsFirstOutOfRolls : BaseBKNonMixPanelEvent
    {
        
        public BKAnalyticsFirstOutOfRolls() : base("Out_Of_Rolls_First")
        {
        }
    }
}
