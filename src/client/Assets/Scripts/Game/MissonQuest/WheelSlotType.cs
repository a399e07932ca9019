/*
 * Wheel slot kinds; Coins is an alias of Regular, so both equal 0 and cannot be told apart at
 * runtime.
 */
using System;

namespace BoardKings.MissonQuest
{
    [Serializable]
    public enum WheelSlotType
    {
        Regular,
        WoodenBall,
        StoneBall,
        FireBall,
        DoubleFireBall,
        Coins = Regular
    }
}
