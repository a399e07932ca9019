/*
 * Carries a sticker pack together with a promise held in ExitPromise.
 */
using RSG;

namespace BoardKings.StickerSystem
{
    public class StickerPackRewardContext
    {
        public StickerPackRewardContext()
        {
        }

        public StickerPack StickerPack { get; set; }
        public Promise ExitPromise { get; set; }
    }
}
