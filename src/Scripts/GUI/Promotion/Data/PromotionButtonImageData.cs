/*
 * Image data for a promotion button, adding the name the popup uses for it.
 */
namespace BoardKings.Promotion
{
    public class PromotionButtonImageData : PromotionImageData
    {
        public PromotionButtonImageData(string url) : base(url)
        {
        }

        public string ButtonName { get; set; }
    }
}
