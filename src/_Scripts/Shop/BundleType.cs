using System;

namespace BoardKings.Shop
{
    [Serializable]
    public enum BundleType
    {
        Unknown,
        RollsOnly,
        GemsOnly,
        GemsAndRolls
    }

}
