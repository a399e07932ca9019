/*
 * Holds sticker packs from an outside source under a caller-chosen token until that token is
 * triggered. RegisterPacks keeps only packs that have sticker ids, stores them under the token and
 * adds them to the sticker book right away. HandleTrigger later dispatches a reward signal with
 * those packs, raises the new-stickers state change and drops the token.
 */
using System.Collections.Generic;

using MideRel.Extensions;
using System.Linq;
using BoardKings.StickerSystem.Services;

namespace BoardKings.StickerSystem
{
    public abstract class BaseExternalStickerResponseHandler<TKey>
    {
        protected Dictionary<TKey, List<StickerPack>> _packsMap = new Dictionary<TKey, List<StickerPack>>();

        protected bool _isHandlerRegistered;

        [Inject]
        public IStickerResponseHandler StickerResponseHandler { get; private set; }

        [Inject]
        public IStickerBookUpdater StickerBookUpdater { get; private set; }

        [Inject]
        public StickerPacksRewardSignal StickerPacksRewardSignal { get; private set; }

        public virtual List<StickerPack> RegisterPacks(List<StickerPack> packs, TKey packToken)
        {
            if (packs.IsNullOrEmpty())
            {
                // Null, not an empty list, signals that nothing was registered.
                return null;
            }

            // Filter out packs without stickers
            List<StickerPack> packs_present = packs.Where(pack => !pack.StickerIds.IsNullOrEmpty()).ToList();

            if (packs_present.IsNullOrEmpty())
            {
                // Do not throw here to avoid breaking the promotion
                return null;
            }

            // Add throws on a duplicate key, so a token must be handled before it can be
            // registered again.
            _packsMap.Add(packToken, packs_present);

            // Add the stickers to the collection
            StickerBookUpdater.AddPacks(packs_present);

            return packs_present;
        }

        public void HandleTrigger(TKey packToken)
        {
            var packsData = GetPacksByToken(packToken);

            if (packsData.IsNullOrEmpty())
            {
                return;
            }

            var signalContext = new StickerRewardEventContext
            {
                PacksToOpen = packsData,
            };
            StickerPacksRewardSignal.Dispatch(signalContext);

            StickerBookUpdater.TriggerNewStickersStateChange();

            // The token is removed only after dispatch, so each registration is rewarded once; a
            // repeated trigger finds nothing and returns early.
            _packsMap.Remove(packToken);
        }

        protected List<StickerPack> GetPacksByToken(TKey token)
        {
            if (_packsMap.ContainsKey(token))
            {
                return _packsMap[token];
            }

            return null;
        }
    }
}
