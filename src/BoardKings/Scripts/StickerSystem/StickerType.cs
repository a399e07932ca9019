/*
 * Separates ordinary stickers from lucky stickers.
 */
namespace BoardKings.StickerSystem
{
    public enum StickerType
    {
        Ordinary,
        Lucky
    }
}
