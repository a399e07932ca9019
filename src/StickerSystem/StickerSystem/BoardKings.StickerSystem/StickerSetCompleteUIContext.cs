using BoardKings.Economy;
using BoardKings.GUI.UI.Core;
using RSG;

namespace BoardKings.StickerSystem
{
    public class StickerSetCompleteUIContext : IStickerPrizeRewards
    {
        public StickerSetCompleteUIContext()
        {
        }

        public string SetId { get; set; }
        public Promise ExitPromise { get; set; }
        public BKResource GainedResources { get; set; }
    }
}
