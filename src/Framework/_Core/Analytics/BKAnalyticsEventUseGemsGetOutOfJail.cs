/*
 * Defines the Use_Gems_To_Get_Out_Of_Jail event, which only passes its name to
 * BaseBKNonMixPanelEvent.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventUseGemsGetOutOfJail : BaseBKNonMixPanelEvent
    {
        
        public BKAnalyticsEventUseGemsGetOutOfJail() : base("Use_Gems_To_Get_Out_Of_Jail")
        {
        }
    }
}
