/*
 * Builds the Dice_Unlock event, recording how the unlock popup was triggered and, for clicks,
 * which choice the player made.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsEventDiceUnlocked : BaseBKAnalyticsSessionEvent
    {
        private const string TRIGGERED_BY_CLICK_NAME = "Click";
        private const string TRIGGERED_BY_AUTO_NAME = "AutoOnClose";

        private const string UNLOCKED_DICE_POPUP_ACTION_USE_NAME = "UseDice";
        private const string UNLOCKED_DICE_POPUP_ACTION_LATER_NAME = "Close";

        public string TriggeredBy;

        [DefaultValue(null)]
        [JsonProperty("ThemeID")]
        public string ThemeId;

        [DefaultValue(null)]
        public string ItemId;

        [DefaultValue(null)]
        public string PopupActionTaken;

        /// <summary>
        /// A click sets TriggeredBy to Click and PopupActionTaken to UseDice or Close, depending on
        /// useDice. An automatic trigger sets AutoOnClose, ignores useDice and leaves
        /// PopupActionTaken null.
        /// </summary>
        public BKAnalyticsEventDiceUnlocked(bool openedByClick, bool useDice, string themeId, string itemId)
            : base("Dice_Unlock")
        {
            ThemeId = themeId;
            ItemId = itemId;
            if(openedByClick)
            {
                TriggeredBy = TRIGGERED_BY_CLICK_NAME;
                if(useDice)
                {
                    PopupActionTaken = UNLOCKED_DICE_POPUP_ACTION_USE_NAME;
                }
                else
                {
                    PopupActionTaken = UNLOCKED_DICE_POPUP_ACTION_LATER_NAME;
                }
            }
            else
            {
                TriggeredBy = TRIGGERED_BY_AUTO_NAME;
            }
        }
    }
}
