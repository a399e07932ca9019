/*
 * Flushes the packs held per key into the handler's default sticker group when preparing to exit.
 */
using System.Collections.Generic;
using BoardKings.StickerSystem;
using MideRel.Extensions;

namespace BoardKings.StickerSystem
{
    public class VMStickerResponseHandler : BaseExternalStickerResponseHandler<string>
    {
        public void PrepareVMExit()
        {
            List<StickerPack> drops = new List<StickerPack>();

            // An empty or null map returns without handing anything over. Otherwise all packs are
            // merged and handed over, and the map is cleared so they are not handed over twice.
            if (_packsMap.IsNullOrEmpty())
            {
	            return;
            }
	
            foreach (List<StickerPack> stickerPackDrops in _packsMap.Values)
            {
	            drops.AddRange(stickerPackDrops);
            }
            
            StickerResponseHandler.SubscribePacksToDefaultEvents(drops);
            
            // We dont need these events here, they actually activating attached events
            _packsMap.Clear();
        }
    }
}
