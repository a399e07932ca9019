/*
 * Bundle content kinds; None equals Unknown, both with value 0.
 */
using System;

namespace BoardKings.Shop
{
    [Serializable]
    public enum BundleType
    {
        Unknown,
        None = Unknown,
        RollsOnly,
        GemsOnly,
        GemsAndRolls
    }

}
