/*
 * Store sections by package kind, with None for no section.
 */
namespace BoardKings.Shop
{
    public enum StoreSectionType
    {
        None,
        GemPackagesSection,
        RollPackagesSection,
        CoinPackagesSection,
        BundlePackagesSection
    }
}
