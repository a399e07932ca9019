/*
 * Carries a set id, a promise held in ExitPromise and the gained resources, and implements
 * IStickerPrizeRewards.
 */
using BoardKings.Economy;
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
