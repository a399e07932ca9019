/*
 * Statuses for a dice throw, and a server response holding die results as bytes and a nullable
 * double bonus factor.
 */
using System.Collections.Generic;

namespace BoardKings.Dice
{
    public enum ThrowDiceStatusType
    {
        NoRolls,
        PlayerMoving,
        NotEnoughRolls,
        Cancelled,
    }
}

namespace BoardKings.Dice.Communication
{
    public interface IDiceResultsServerResponse
    {
        List<byte> DiceResults { get; }

        int? DoubleBonusFactor { get; }
    }
}
