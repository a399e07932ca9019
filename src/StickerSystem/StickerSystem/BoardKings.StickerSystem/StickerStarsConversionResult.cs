/*
 * Holds the outcome of converting stickers to stars: amounts keyed by sticker id, the tier reached
 * and the stars used. A result whose tier has zero stars counts as invalid, as does a
 * default-constructed one. NoResult returns one static empty result.
 */
using System;
using System.Collections.Generic;

namespace StickerSystem.Data
{
    public struct StickerStarsConversionResult
    {
        private static StickerStarsConversionResult _noResultConversionResult = new StickerStarsConversionResult(
            new Dictionary<string, int>(),
            StickerStarsConversionTier.Zero,
            0);
        
        public Dictionary<String, Int32> StickerAmountsByIdMap;
        public StickerStarsConversionTier Tier;
        public int TotalUsedStars;

        public StickerStarsConversionResult(
            Dictionary<string, int> amountsByIdMap,
            StickerStarsConversionTier tier,
            int usedStars
            )
        {
            StickerAmountsByIdMap = amountsByIdMap;
            Tier = tier;
            TotalUsedStars = usedStars;
        }

        public bool IsInvalidResult => Tier.IsZero;
        /// <summary>
        /// Stars used beyond the tier's threshold. For example, 23 used stars that reach the
        /// 20-star tier lose 3.
        /// </summary>
        public int LostStars => TotalUsedStars - Tier.Stars;
        public static StickerStarsConversionResult NoResult => _noResultConversionResult;

    }
}
