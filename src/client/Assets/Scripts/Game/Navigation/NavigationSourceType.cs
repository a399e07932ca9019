/*
 * Navigation sources with explicit values: Promotion 0, NavigationButton 1 and CrmBanner 2.
 */
namespace BoardKings.Navigation
{
    public enum NavigationSourceType
    {
        Promotion = 0,
        NavigationButton = 1,
        CrmBanner = 2
    }
}
