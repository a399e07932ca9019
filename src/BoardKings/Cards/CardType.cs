/*
 * Card kinds, with Cash first at 0, so it is the value of an unset field.
 */
namespace BoardKings.Cards
{
    public enum CardType
    {
        Cash,
        Keys,
        Energy,
        Premium,
        ThrowDice,
        Gatcha,
        Cop,
        MoveToGo,
        MoveToAirPort,
        MoveToPolice,
        MoveToSteal,
        MoveToOccupied,
        RainingDice,
        StickerPack,
    }
}
