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

        // the bonus of a double throw (the server sends it when the dice are a double)
        int? DoubleBonusFactor { get; }
    }
}
