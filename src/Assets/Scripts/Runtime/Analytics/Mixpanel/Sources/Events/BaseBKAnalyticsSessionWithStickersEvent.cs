/*
 * Abstract base for session events that also report the contents of a sticker album. A subclass is
 * built with its event name, then PopulateStickerBookSessionAnalyticsData walks the album's
 * sticker view models to fill the counters. These counters cover owned stickers per star rarity,
 * unique owned stickers, tradable duplicates and the star value available for trade. The method
 * also records each owned sticker's amount by ID.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BoardKings.GUI.StickerBook;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.StickerSystem;

namespace BoardKings.Analytics.Events
{
    public abstract class BaseBKAnalyticsSessionWithStickersEvent : BaseBKAnalyticsSessionEvent
    {
        [DefaultValue(0)]
        public int UniqueStar1;

        [DefaultValue(0)]
        public int UniqueStar2;

        [DefaultValue(0)]
        public int UniqueStar3;

        [DefaultValue(0)]
        public int UniqueStar4;

        [DefaultValue(0)]
        public int UniqueStar5;

        [DefaultValue(0)]
        public int UniqueStickers;

        [DefaultValue(0)]
        public int DuplicateStickers;

        [DefaultValue(0)]
        public int StarsAvailableForTrade;

        [DefaultValue(null)]
        public Dictionary<string, int> StickerIdAmount;

        protected BaseBKAnalyticsSessionWithStickersEvent(string eventName) : base(eventName)
        {
        }

        public void PopulateStickerBookSessionAnalyticsData(List<StickerViewModel> stickersOfAlbumId)
        {
            // A null list returns early and leaves every counter unchanged.
            if (stickersOfAlbumId == null)
                return;

            // Only UniqueStickers is reset here. The star, duplicate and trade counters add onto
            // the values they already hold.
            UniqueStickers = 0;

            foreach (var sticker in stickersOfAlbumId)
            {
                var definition = sticker.Definition;
                // Stickers with no owned copies are skipped and add nothing to any counter or to
                // the dictionary.
                if (definition.AmountOwned > 0)
                {
                    UniqueStar1 += definition.Rarity == StickerRarityType.Star_1 ? 1 : 0;
                    UniqueStar2 += definition.Rarity == StickerRarityType.Star_2 ? 1 : 0;
                    UniqueStar3 += definition.Rarity == StickerRarityType.Star_3 ? 1 : 0;
                    UniqueStar4 += definition.Rarity == StickerRarityType.Star_4 ? 1 : 0;
                    UniqueStar5 += definition.Rarity == StickerRarityType.Star_5 ? 1 : 0;

                    UniqueStickers++;
                    // Entries are keyed by sticker ID, so a repeated ID overwrites the amount
                    // stored earlier.
                    StickerIdAmount[definition.StickerId] = definition.AmountOwned;

                    var tradable = sticker.TradableCount;
                    if (tradable > 0)
                    {
                        DuplicateStickers += tradable;
                        // Each tradable copy adds its rarity's level. For example, three tradable
                        // copies of a rarity whose ToLevel is 2 add 3 to DuplicateStickers and 6
                        // to StarsAvailableForTrade.
                        StarsAvailableForTrade += tradable * definition.Rarity.ToLevel();
                    }
                }
            }
        }
    }
}
