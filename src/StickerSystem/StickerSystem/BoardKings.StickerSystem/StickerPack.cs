/*
 * Plain data for one sticker pack: id, contained sticker ids, trigger source, style, trigger name,
 * asset id and description, and mini-games paired with sticker ids.
 */
using System.Collections.Generic;

namespace BoardKings.StickerSystem
{
    public class StickerPack
    {
        public StickerPack()
        {
        }

        public string PackId { get; set; }
        public List<string> StickerIds { get; set; }
        public CollectiblesTriggerType Source { get; set; }
        public string StyleId { get; set; }
        public string TriggerName { get; set; }
        public string TriggerAssetId { get; set; }
        public string TriggerDescription { get; set; }
        public List<ClientStickerMiniGame> ClientStickerMiniGames { get; set; }
    }
}
