/*
 * Builds mock premium shop data from a setup type and special offer configurations, caches it, and
 * hands out its special offers one after another.
 */
using System.Linq;
using BoardKings.Types;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Shop.Mock
{
    [System.Serializable]
    public class MockShopConfiguration
    {
        private PremiumShopData _shopMockData;
        private int _offerIndex;
        
        public MockShopSetupType ShopSetupType { get; set; }
        public MockShopSpecialOfferConfiguration[] SpecialOfferConfigurations { get; set; }

        /// <summary>
        /// Retrieves shop mock data from shop setup type and special offer configurations
        /// </summary>
        public PremiumShopData GetShopMockData()
        {
            // After the first build, later changes to ShopSetupType or SpecialOfferConfigurations
            // are ignored.
            if (_shopMockData != null)
            {
                return _shopMockData;
            }
            
            _shopMockData = MockShopSetupTypeExtensions.ToMockShopData(ShopSetupType);
            
            // When the list is null or empty, or its first entry has Options None, it is replaced
            // by one default configuration, so the catalog always has at least one offer.
            if (SpecialOfferConfigurations.IsNullOrEmpty() || SpecialOfferConfigurations[0].Options == MockShopSpecialOfferOptions.None)
            {
                SpecialOfferConfigurations = new MockShopSpecialOfferConfiguration[] {MockShopSpecialOfferConfiguration.DefaultConfiguration};
            }
            
            _shopMockData.SpecialOfferCatalog = SpecialOfferConfigurations
                .Select(config => config.GetSpecialOfferData())
                .ToArray();

            return _shopMockData;
        }

        public SpecialOfferData GetNextOfferInShop()
        {
            // The index starts at 0 and is incremented before reading, so the first call returns
            // the second offer. With three offers, calls return offers 1, 2, 2 and so on; a single
            // offer is returned every time.
            if (GetShopMockData().SpecialOfferCatalog.Length > _offerIndex + 1)
            {
                _offerIndex++;
                return GetShopMockData().SpecialOfferCatalog[_offerIndex];
            }
            
            return GetShopMockData().SpecialOfferCatalog.Last();
        }
    }
}
