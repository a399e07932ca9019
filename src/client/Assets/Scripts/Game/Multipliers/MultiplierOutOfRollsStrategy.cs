/*
 * Strategies for the multiplier when rolls run out, with explicit values 1 to 4 and no member at
 * 0.
 */
namespace BoardKings.Multipliers
{
    public enum MultiplierOutOfRollsStrategy
    {
        DontChange = 1,
        ChangeToHighestAvailable = 2,
        ChangeToX1 = 3,
        OpenMultiplierPanel = 4
    }
}
