namespace BoardKings.Shop
{
    public class PremiumShopData
    {
        public ItemsBundle[] ShopItems { get; set; }

    }
}
