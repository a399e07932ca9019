/*
 * Builds the Lucky_Sticker analytics event from the number of matched icons, the sticker id, the
 * prize type and the prize amount, all of which stay settable after construction.
 */
using BoardKings.Effects;


namespace BoardKings.Analytics.Events
{
    public class BKAnalyticsLuckyStickerEvent : BaseBKAnalyticsSessionEvent
    {
        /// <summary>
        /// The event name is kept in a constant and passed to the base constructor.
        /// </summary>
        const string EVENT_NAME = "Lucky_Sticker";
        public BKAnalyticsLuckyStickerEvent(int matchIconsAmount, string stickerId, string prizeType, int prizeAmount) : base(EVENT_NAME)
        {
            MatchIconsAmount = matchIconsAmount;
            StickerId = stickerId;
            PrizeType = prizeType;
            PrizeAmount = prizeAmount;
        }

        public int MatchIconsAmount { get; set; }
        public string StickerId { get; set; }
        public string PrizeType { get; set; }
        public int PrizeAmount { get; set; }

    }

}
