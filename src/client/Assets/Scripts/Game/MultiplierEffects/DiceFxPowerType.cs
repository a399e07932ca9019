/*
 * Dice effect power levels whose explicit values equal their multiplier, with None at 0.
 */
namespace BoardKings.MultiplierEffects
{
    public enum DiceFxPowerType
    {
        None = 0,
        X2 = 2,
        X3 = 3,
        X5 = 5,
        X10 = 10
    }
}
