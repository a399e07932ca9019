/*
 * Registers promotion sticker packs under an integer token and, when the base registration kept
 * any packs, subscribes them to the promotion-popup event group.
 */
using BoardKings.StickerSystem;
using MideRel.Extensions;
using System.Collections.Generic;

namespace StickerSystem.Services
{
    public class PromotionStickerResponseHandler : BaseExternalStickerResponseHandler<int>
    {
        public override List<StickerPack> RegisterPacks(List<StickerPack> packs, int packToken)
        {
            var result = base.RegisterPacks(packs, packToken);

            // Null or empty from the base means nothing was stored, so nothing is subscribed.
            if (!result.IsNullOrEmpty())
            {
                StickerResponseHandler.SubscribePacksToEventGroup(result, StickerBookEventTriggerGroup.StickerPackOnPromotionPopup, typeof(PromotionStickerResponseHandler));
            }

            return result;
        }
    }
}
