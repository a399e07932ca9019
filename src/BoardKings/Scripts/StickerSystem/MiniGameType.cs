/*
 * Sticker mini game kinds; Scratchable is the only one.
 */
namespace BoardKings.StickerSystem
{
    public enum MiniGameType
    {
        Scratchable
    }
}
