/*
 * Session analytics event named DynamicIAP_Popup_Closed that records how a dynamic IAP popup was
 * closed. The constructor turns the enum inputs into their name strings and copies the popup ID,
 * the trigger data and the selected button name. It also converts the prize into a dictionary of
 * amounts keyed by resource type through BKResourceUtils.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;
using BoardKings.Navigation;
using BoardKings.Utils;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventCloseDynamicIAP : BaseBKAnalyticsSessionEvent
    {
        public BKAnalyticsEventCloseDynamicIAP(NavigationActionType? actionType, string promoPopupID, PromotionTriggerByType triggeredBy, string promoData, BKResource prize, string selectedButtonName)
            : base("DynamicIAP_Popup_Closed")
        {
            // ActionType stays null when no navigation action is passed, which matches the null
            // that its DefaultValue attribute declares.
            ActionType = null;
            if (actionType.HasValue)
            {
                ActionType = actionType.Value.ToString();
            }
            PromoPopupID = promoPopupID;
            TriggeredBy = triggeredBy.ToString();
            TriggeredByData = promoData;
            ItemTypeAmount = BKResourceUtils.GetAmountByResourceTypeDictionary(prize);
            SelectedButtonName = selectedButtonName;
        }

        [DefaultValue(null)]
        public string ActionType { get; private set; }

        public string PromoPopupID { get; private set; }

        public string TriggeredBy { get; private set; }

        [DefaultValue(null)]
        public string TriggeredByData { get; private set; }

        public Dictionary<ResourceType, long> ItemTypeAmount { get; private set; }

        public string SelectedButtonName { get; private set; }
    }
}
