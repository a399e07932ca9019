/*
 * Navigation action ids stored as a byte with explicit values 0 to 27, so each fits in one byte
 * and existing numbers stay fixed as members are added. None is 10, not 0, so
 * default(NavigationActionType) is ThrowsStore.
 */
namespace BoardKings.Navigation
{

    public enum NavigationActionType : byte
    {
        ThrowsStore = 0,
        CashStore = 1,
        InAppPurchase = 2,
        ItemBundlePurchase = 3,

        Invite = 4,
        FacebookConnect = 5,
        QuestPanel = 6,
        Redirect = 7,
        AppStore = 8,
        ClosePopup = 9,
        None = 10,
        NoButton = 11,
        Settings = 12,
        News = 13,
        Leaderboard = 14,
        GemStore = 15,
        LandmarkInventory = 16,
        ThemeInventory = 17,
        RedirectionToTournament = 18,
        SpecialOffer = 19,
        Promotion = 20,
        MultiplierUi = 21,
        CloseAllPopup = 22,
        BundlesStore = 23,

        MissionMenu = 24,

        ProgressionMap = 25,
        
        StickerBookAlbum = 26,
        DynamicIAP = 27

    }
}
