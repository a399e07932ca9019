/*
 * Events that can grant collectibles, such as rolls, purchases, level-ups, rewards and
 * lucky-sticker prizes, with None first; plus how a header shows time: hidden, as a date, or as a
 * countdown.
 */
namespace BoardKings.StickerSystem
{
    public enum CollectiblesTriggerType
    {
        None,
        Roll,
        Purchase,
        BuyVendingMachineBox,
        Card,
        SpecificLevelUp,
        LayoutTransition,
        TournamentReward,
        MissionReward,
        MingleAction,
        FirstTimeUserExperience,
        PromoPopup,
        EveryXLevels,
        RandomLevelUp,
        PackOnLocalTile,
        PurchaseSpecificPackageId,
        PurchasePriceRange,
        LuckyStickerSilverReward,
        LuckyStickerGoldReward
    }

    public enum HeaderTimeVisibilityType
    {
        Hidden,
        Date,
        CountDown
    }
}
