/*
 * Extends PromotionPopupData with a dynamic-prize flag and coin, gem and roll counts, all plain
 * settable properties.
 */
namespace BoardKings.Promotion.Mock
{
    public class MockPromotionPopupData : PromotionPopupData
    {
        public MockPromotionPopupData() { }

        public bool HasDynamicPrize { get; set; }

        public int Coins { get; set; }

        public int Gems { get; set; }

        public int Rolls { get; set; }
    }
}
