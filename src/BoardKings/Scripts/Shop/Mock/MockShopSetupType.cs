/*
 * Enums that pick a mock shop layout and the contents of its special offers.
 */
using System;

namespace BoardKings.Shop.Mock
{
    public enum MockShopSetupType
    {
        Default,
        DefaultOdd,
        BundlesTestB,
        BundlesTestC
    }

    /// <summary>
    /// Integer values are used to describe a bitmask
    /// </summary>
    [Flags]
    [Serializable]
    public enum MockShopSpecialOfferOptions
    {
        /// <summary>
        /// None is -1, so every bit is set and a bitwise test on None for any single option gives a
        /// non-zero result.
        /// </summary>
        None          = -1,
        Coins         = 0x01,
        Gems          = 0x02,
        Rolls         = 0x04,
        Juice         = 0x08,
        StickerPack   = 0x10,
        Party         = 0x20,
        HyperPower    = 0x40
    }
}
