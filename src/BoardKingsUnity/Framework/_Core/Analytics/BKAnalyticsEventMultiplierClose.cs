/*
 * Builds the Multipliers_Menu_Close analytics event with the path tile id and a chosen multiplier
 * that may be null. The underscore in Multiplier_Chosen is part of the property name itself.
 */
namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventMultiplierClose : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventMultiplierClose(int tileId, int? multiplierChosen) : base("Multipliers_Menu_Close")
        {
            Multiplier_Chosen = multiplierChosen;
            PathTileId = tileId;
        }
        
        public int? Multiplier_Chosen { get; private set; }
        public int PathTileId { get; private set; }
    }
    
    
    
}
