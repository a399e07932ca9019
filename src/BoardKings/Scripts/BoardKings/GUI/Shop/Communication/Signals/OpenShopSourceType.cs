/*
 * Where the shop was opened from; None is the default zero value.
 */
namespace BoardKings.GUI.Shop.Communication.Signals
{
    public enum OpenShopSourceType
    {
        None,
        Menu,
        TopBar,
        Tutorial,
        OutOfCoins,
        OutOfRolls,
        PromotionPopup,
        BuildingQuest
    }
}
