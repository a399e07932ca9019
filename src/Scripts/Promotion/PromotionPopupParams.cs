/*
 * Bundles the single-popup path's promotion data with its background and button images, so they
 * travel together as the Promotion popup's payload.
 */
using BoardKings.LoginSettings;

namespace BoardKings.Promotion
{
    public class PromotionPopupParams
    {
        public PromotionPopupData PromotionPopupData;
        public PromotionImageData BackgroundImage;
        public PromotionButtonImageData[] Buttons;

        public PromotionPopupParams(PromotionPopupData promotionPopupData, PromotionImageData backGroundImage,
            PromotionButtonImageData[] buttons)
        {
            PromotionPopupData = promotionPopupData;
            BackgroundImage = backGroundImage;
            Buttons = buttons;
        }
    }
}
