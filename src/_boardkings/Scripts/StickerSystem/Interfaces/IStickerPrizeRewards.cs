using BoardKings.Economy;
using BoardKings.GUI.StickerBook.Elements;

namespace BoardKings.StickerSystem
{
    public interface IStickerPrizeRewards
    {
        BKResource GainedResources { get; }
    }
}
