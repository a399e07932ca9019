/*
 * Value type pairing a star count with the resource it converts to. Equality and ordering both
 * look only at Stars, and Zero has zero stars and BKResource.Zero.
 */
using System;
using BoardKings.Economy;

namespace StickerSystem.Data
{
    public struct StickerStarsConversionTier : IEquatable<StickerStarsConversionTier>
    {
        private static StickerStarsConversionTier _zeroTier = new StickerStarsConversionTier(0, BKResource.Zero);

        public readonly Int32 Stars;
        public readonly BKResource Resource;

        public StickerStarsConversionTier(Int32 stars, BKResource resource)
        {
            Stars = stars;
            Resource = resource;
        }
        
        public bool IsZero => Stars == 0;
        public static StickerStarsConversionTier Zero => _zeroTier;    
        
        /// <summary>
        /// Two tiers with the same Stars are equal whatever their Resource;
        /// StickerStarsConversionTable's IndexOf lookup depends on this.
        /// </summary>
        public bool Equals(StickerStarsConversionTier other)
        {
            return Stars == other.Stars;
        }

        public override bool Equals(Object obj)
        {
            // Null or any object that is not a tier is never equal; a boxed tier is unboxed and
            // compared by Stars.
            if (ReferenceEquals(null, obj)) return false;
            return obj is StickerStarsConversionTier && Equals((StickerStarsConversionTier) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap on overflow instead of throwing in a checked
            // build.
            unchecked {
                var hashCode = Stars.GetHashCode();
                hashCode = (hashCode * 397) ^ Resource.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Ordering compares Stars only, and the type defines no == or != operator.
        /// </summary>
        public static bool operator <(StickerStarsConversionTier a, StickerStarsConversionTier b) {
            return a.Stars < b.Stars;
        }

        public static bool operator >(StickerStarsConversionTier a, StickerStarsConversionTier b) {
            return a.Stars > b.Stars;
        }
    }
}
