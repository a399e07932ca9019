/*
 * Builds the Multiplier_Changed analytics event from an optional chosen multiplier and a flag for
 * whether the change was automatic.
 */
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsMultiplierChangedEvent : BaseBKAnalyticsSessionEvent
    {
        const string TRIGGERED_FROM_MENU= "Menu";
        const string TRIGGERED_FROM_OUT_OF_ROLLS = "OutOfRolls";
        
        public BKAnalyticsMultiplierChangedEvent(int? multiplierChosen, bool isAutomatic) : base("Multiplier_Changed")
        {
            MultiplierChosen = multiplierChosen;
            // isAutomatic true yields "OutOfRolls" and false yields "Menu".
            TriggeredBy = isAutomatic ? TRIGGERED_FROM_OUT_OF_ROLLS : TRIGGERED_FROM_MENU;
        }
        
        /// <summary>
        /// JsonProperty serializes this under the name Multiplier_Chosen, and its null default lets
        /// it be omitted.
        /// </summary>
        [JsonProperty("Multiplier_Chosen"), System.ComponentModel.DefaultValue(null)]
        public int? MultiplierChosen { get; set; }
        
        public string TriggeredBy { get; set; }
    }
}
