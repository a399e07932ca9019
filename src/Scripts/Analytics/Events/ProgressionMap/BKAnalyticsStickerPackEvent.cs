/*
 * Builds the "Get_StickerPack_Client" session event for one opened sticker pack. FromPack copies
 * the pack's source, trigger, style, ID and sticker count. It then derives new and old counts and
 * two histograms from the resolved sticker definitions. The caller supplies the active album and
 * the dry-mode flag. Both histogram helpers return null for a null or empty list, so the maps are
 * absent rather than empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BoardKings.StickerSystem;
using MideRel.Extensions;

namespace Analytics.Events.StickerBook
{
    public class BKAnalyticsStickerPackEvent : BoardKings.Analytics.Events.BaseBKAnalyticsSessionEvent
    {
        private const string EVENT_NAME = "Get_StickerPack_Client";

        public int StickerInPack;
        public int NewStickersInPack;
        public int OldStickersInPack;
        public int LuckyStickerAmount;

        [DefaultValue(null)] public string TriggeredBy;
        [DefaultValue(null)] public string PackType;
        [DefaultValue(null)] public string TriggeredType;

        [DefaultValue(null)] public Dictionary<string, int> PackTypeAmount;
        [DefaultValue(null)] public Dictionary<string, int> RarityTypeAmount;

        [DefaultValue(null)] public string PackId;
        [DefaultValue(null)] public string ActiveAlbum;
        public bool ActiveStickerBookDryMode;

        public BKAnalyticsStickerPackEvent() : base(EVENT_NAME) { }

        public static BKAnalyticsStickerPackEvent FromPack(StickerPack pack, List<StickerDefinition> packStickers, string activeAlbum, bool dryMode)
        {
            var packEvent = new BKAnalyticsStickerPackEvent();
            packEvent.ActiveAlbum = activeAlbum;
            packEvent.ActiveStickerBookDryMode = dryMode;

            packEvent.TriggeredBy = pack.Source.ToString();
            packEvent.TriggeredType = pack.TriggerName;
            packEvent.StickerInPack = pack.StickerIds.Count;
            packEvent.PackType = pack.StyleId;
            // Counts only definitions whose AmountOwned is exactly 1; owned amounts of 1, 3 and 1
            // give 2 new stickers.
            packEvent.NewStickersInPack = packStickers.Count(sticker => sticker.AmountOwned == 1);
            // The remainder is taken against the pack's ID count rather than the definitions list;
            // 5 IDs with 2 new gives 3 old.
            packEvent.OldStickersInPack = packEvent.StickerInPack - packEvent.NewStickersInPack;
            packEvent.RarityTypeAmount = GetRarityTypeAmountsMap(packStickers);
            packEvent.PackTypeAmount = GetStickerTypeAmountsMap(packStickers);
            // A null mini-game list reports 0 lucky stickers instead of throwing.
            packEvent.LuckyStickerAmount = pack.ClientStickerMiniGames != null ? pack.ClientStickerMiniGames.Count : 0;
            packEvent.PackId = pack.PackId;
            return packEvent;
        }

        /// <summary>
        /// Counts definitions per rarity name, so rarities A, A, B give {A: 2, B: 1}.
        /// </summary>
        private static Dictionary<string, int> GetRarityTypeAmountsMap(List<StickerDefinition> packStickers)
        {
            if (packStickers.IsNullOrEmpty())
            {
                return null;
            }

            var rarityTypeAmount = new Dictionary<string, int>();
            foreach (StickerDefinition definition in packStickers)
            {
                string rarityName = definition.Rarity.ToString();
                // The key is seeded with 0 because incrementing a missing dictionary key would
                // throw KeyNotFoundException.
                if (!rarityTypeAmount.ContainsKey(rarityName))
                {
                    rarityTypeAmount[rarityName] = 0;
                }

                rarityTypeAmount[rarityName]++;
            }

            return rarityTypeAmount;
        }

        /// <summary>
        /// Uses the same counting keyed by sticker ID, so IDs x, y, x in one pack give {x: 2, y:
        /// 1}.
        /// </summary>
        private static Dictionary<string, int> GetStickerTypeAmountsMap(List<StickerDefinition> packStickers)
        {
            if (packStickers.IsNullOrEmpty())
            {
                return null;
            }

            var stickersInPackAmounts = new Dictionary<string, int>();
            foreach (StickerDefinition definition in packStickers)
            {
                string stickerType = definition.StickerId;
                if (!stickersInPackAmounts.ContainsKey(stickerType))
                {
                    stickersInPackAmounts[stickerType] = 0;
                }

                stickersInPackAmounts[stickerType]++;
            }

            return stickersInPackAmounts;
        }
    }
}
