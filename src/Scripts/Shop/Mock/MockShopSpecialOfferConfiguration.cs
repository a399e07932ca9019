/*
 * Describes a mock special offer through an id, a duration in hours, a popup id and seven boolean
 * flags, and turns those flags into a combined options value and then into offer data. Options
 * rebuilds the flags on every read through ParseOptions and AddFlag, and GetSpecialOfferData hands
 * the result to the OfferData extension. An empty or null id makes both members fall back to the
 * static default configuration.
 */
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Shop.Mock
{
    [System.Serializable]
    public class MockShopSpecialOfferConfiguration
    {
        private MockShopSpecialOfferOptions _options = MockShopSpecialOfferOptions.None;

        public string SpecialOfferId { get; set; }
        public int SpecialOfferHours { get; set; }
        public bool HasCoins { get; set; }
        public bool HasGems { get; set; }
        public bool HasRolls { get; set; }
        public bool HasJuice { get; set; }
        public bool HasStickers { get; set; }
        public bool HasParty { get; set; }
        public bool HasHyperPower { get; set; }
        public string DynamicPopupID { get; set; }

        public static MockShopSpecialOfferConfiguration DefaultConfiguration
        {
            get { return _defaultConfiguration; }
        }

        public MockShopSpecialOfferOptions Options
        {
            get
            {
                // The default has a non-empty id, so this fallback never recurses and yields
                // Coins, Gems and Rolls.
                if (SpecialOfferId.IsNullOrEmpty())
                {
                    return DefaultConfiguration.Options;
                }

                ParseOptions();

                return _options;
            }
        }

        public SpecialOfferData GetSpecialOfferData()
        {
            // An id with no flags set gives None, for which OfferData returns null.
            return SpecialOfferId.IsNullOrEmpty() ? DefaultConfiguration.GetSpecialOfferData() : Options.OfferData(SpecialOfferId, SpecialOfferHours, DynamicPopupID);
        }

        private void ParseOptions()
        {
            // Reset first so a flag cleared since the last read drops out of the result.
            _options = MockShopSpecialOfferOptions.None;

            if (HasCoins) { AddFlag(MockShopSpecialOfferOptions.Coins); }
            if (HasGems) { AddFlag(MockShopSpecialOfferOptions.Gems); }
            if (HasRolls) { AddFlag(MockShopSpecialOfferOptions.Rolls); }
            if (HasJuice) { AddFlag(MockShopSpecialOfferOptions.Juice); }
            if (HasStickers) { AddFlag(MockShopSpecialOfferOptions.StickerPack); }
            if (HasParty) { AddFlag(MockShopSpecialOfferOptions.Party); }
            if (HasHyperPower) { AddFlag(MockShopSpecialOfferOptions.HyperPower); }
        }

        /// <summary>
        /// Example: Coins then Gems leaves _options as Coins | Gems.
        /// </summary>
        private void AddFlag(MockShopSpecialOfferOptions flag)
        {
            if (_options == MockShopSpecialOfferOptions.None)
            {
                _options = flag;
            }
            else
            {
                _options |= flag;
            }
        }

        private static MockShopSpecialOfferConfiguration _defaultConfiguration = new MockShopSpecialOfferConfiguration()
        {
            SpecialOfferId = "DefaultConfiguration",
            SpecialOfferHours = 5,
            HasCoins = true,
            HasGems = true,
            HasRolls = true,
            DynamicPopupID = "DynIAP",
        };
    }
}
