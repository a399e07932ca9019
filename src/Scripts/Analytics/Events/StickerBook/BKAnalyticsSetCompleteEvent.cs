/*
 * Sticker completion event "Set_Completed" that adds a set ID, null by default, to the base album
 * and prize fields.
 */
using System.ComponentModel;

namespace BoardKings.Analytics.Events.StickerBook
{
    public class BKAnalyticsSetCompleteEvent : BaseBKAnalyticsStickersCompleteEvent
    {
        [DefaultValue(null)]
        public string SetID;

        public BKAnalyticsSetCompleteEvent()
            : base("Set_Completed")
        { }
    }
}
