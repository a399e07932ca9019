/*
 * Turns a map from star thresholds to resource rewards into conversion tiers, and finds the
 * highest tier a star count reaches. The constructor keys each tier by its star count.
 * ConversionTiers builds and caches the tiers sorted by stars on first read, and BlastTypeForTier
 * indexes into that cache. ConversionTiers must therefore be read before BlastTypeForTier can find
 * a tier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.GUI.Economy;
using MideRel.Extensions;

namespace StickerSystem.Data
{
    public class StickerStarsConversionTable
    {
        private readonly Dictionary<Int32, StickerStarsConversionTier> _starsConversionMap = new Dictionary<Int32, StickerStarsConversionTier>();
        private List<StickerStarsConversionTier> _conversionTiers = new List<StickerStarsConversionTier>();
       
        public StickerStarsConversionTable(Dictionary<Int32, BKResource> starsConversionMap) 
        {
            // A null or empty map leaves the table empty: ConversionTiers then returns null, and
            // GetMaxConversionTierForStars returns Zero.
            if (starsConversionMap.IsNullOrEmpty()) {
                return;
            }
      
            foreach (var starsConverterData in starsConversionMap) {
                _starsConversionMap[starsConverterData.Key] = 
                    new StickerStarsConversionTier(starsConverterData.Key, starsConverterData.Value);
            }
        }

        public List<StickerStarsConversionTier> ConversionTiers {
            get {
                if (_conversionTiers.IsNullOrEmpty()) {
                    if (_starsConversionMap.IsNullOrEmpty()) {
                        return null;
                    }
                    
                    _conversionTiers = _starsConversionMap.Values.OrderBy(tier => tier.Stars).ToList();
                }

                return _conversionTiers;
            }   
        }

        /// <summary>
        /// Keeps the tier with the most stars not above stars. For example, with keys 10, 20 and 30
        /// and stars 25, tiers 10 and 20 qualify and 20 wins; with stars 5 none qualify and Zero is
        /// returned.
        /// </summary>
        public StickerStarsConversionTier GetMaxConversionTierForStars(int stars) 
        {
            var maxTier = StickerStarsConversionTier.Zero;

            foreach (var mapTier in _starsConversionMap) {
                if (stars < mapTier.Key) {
                    continue;
                }

                if (stars >= mapTier.Value.Stars && mapTier.Value > maxTier) {
                    maxTier = mapTier.Value;
                }
            }

            return maxTier;
        }

        public ResourceBlastType BlastTypeForTier(StickerStarsConversionTier tier) 
        {
            // IndexOf matches by Stars, since tier equality ignores Resource, and the position
            // follows the ascending order. For example, 20 in tiers 10, 20, 30 gives 1. A tier not
            // in the cached list gives -1, and that value is cast as is.
            var index = _conversionTiers.IndexOf(tier);
            return (ResourceBlastType) index;
        }
    }
}
