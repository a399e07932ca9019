/*
 * A dice result counts as a double only when its bonus factor is present and greater than 1.
 */
using BoardKings.Dice.Communication;

namespace BoardKings.Scripts.Utils
{
    public static class ServerResponseExtensions
    {
        public static bool IsDouble(this IDiceResultsServerResponse response)
        {
            return response.DoubleBonusFactor.HasValue && response.DoubleBonusFactor.Value > 1;
        }
    }
}
