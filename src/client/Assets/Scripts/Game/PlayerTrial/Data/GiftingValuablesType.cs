/*
 * Gifting valuable kinds with explicit values 0 to 10; the silver and gold sticker packs come
 * last, at 9 and 10.
 */
namespace BoardKings.PlayerTrial.Data {
    public enum GiftingValuablesType {
        Keys = 0,
        Energy = 1,
        Premium = 2,
        Theme = 3,
        Landmark = 4,
        KeysIncomeBase = 5,
        StickerPack = 6,
        Cop = 7,
        Idol = 8,
        StickerPackSilver = 9,
        StickerPackGold = 10
    }
}
