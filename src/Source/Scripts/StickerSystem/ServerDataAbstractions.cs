/*
 * Turns star-to-resource conversion rows into the star-keyed resource map that the mock login
 * sends as StarsToResourcesMap. Each row yields a resource with one field set from its type and
 * amount.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI.ResourceChangeIndicator;

namespace BoardKings.StickerSystem
{
    public class MockStickerBookStarConversionDefinition
    {
        public int Stars { get; set; }
        public ResourceType ResourceType { get; set; }
        public int ResourceAmount { get; set; }

        /// <summary>
        /// Gems fill PremiumCurrency; any type without a case yields BKResource.Zero.
        /// </summary>
        public BKResource GetGainedResource()
        {
            BKResource gainedResource = BKResource.Zero;
            switch (this.ResourceType)
            {
                case ResourceType.Keys:
                    gainedResource.Keys = ResourceAmount;
                    break;
                case ResourceType.Gems:
                    gainedResource.PremiumCurrency = ResourceAmount;
                    break;
                case ResourceType.Energy:
                    gainedResource.Energy = ResourceAmount;
                    break;
            }

            return gainedResource;
        }
    }

    [System.Serializable]
    public class MockStickerBookStarsConversionMap
    {
        public List<MockStickerBookStarConversionDefinition> Conversions { get; set; }

        /// <summary>
        /// A later row with the same star count overwrites an earlier one, so {3: Keys 10} followed
        /// by {3: Energy 5} leaves 3 -&gt; 5 energy.
        /// </summary>
        public Dictionary<int, BKResource> GetNormalizedMap()
        {
            Dictionary<int, BKResource> normalizedMap = new Dictionary<int, BKResource>();
            foreach (MockStickerBookStarConversionDefinition conversion in this.Conversions)
            {
                normalizedMap[conversion.Stars] = conversion.GetGainedResource();
            }

            return normalizedMap;
        }
    }
}
