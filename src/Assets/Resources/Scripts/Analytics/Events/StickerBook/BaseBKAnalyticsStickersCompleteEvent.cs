/*
 * Abstract base for sticker completion events that takes the event name from each subclass. It
 * adds an album ID and a prize-type-to-amount map, both null by default.
 */
using System.Collections.Generic;
using System.ComponentModel;
namespace BoardKings.Analytics.Events.StickerBook
{
    public abstract class BaseBKAnalyticsStickersCompleteEvent : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(null)]
        public string AlbumID;

        [DefaultValue(null)]
        public Dictionary<string, long> PrizeTypeAmount;

        protected BaseBKAnalyticsStickersCompleteEvent(string eventName)
            : base(eventName)
        {
        }
    }
}
