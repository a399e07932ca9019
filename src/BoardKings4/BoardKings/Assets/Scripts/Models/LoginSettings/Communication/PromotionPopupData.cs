/*
 * A promotional popup: its background and type, a gift with an amount, an item bundle with a gem
 * price, a description, an id, a center offset and its buttons.
 */
using BoardKings.Shop;

namespace BoardKings.LoginSettings
{
    public class PromotionPopupData
    {
        public string BackgroundUrl { get; set; }

        public PromotionalPopupGiftType GiftType { get; set; }

        public int GiftAmount { get; set; }

        public int GemPriceForItemBundle { get; set; }

        public PromotionalBackgroundType BackgroundType { get; set; }

        public Coordinates CenterCoordinates { get; set; }

        public PromotionButton[] Buttons { get; set; }

        public ItemsBundle ItemBundle { get; set; }

        public string PromoDescription { get; set; }

        public string PromoPopupID { get; set; }
    }
}
