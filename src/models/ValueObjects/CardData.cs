/*
 * Card value object; Type decides whether resources, the throw result or the cop tile index is
 * used.
 */
using BoardKings.Dice.Communication;
using BoardKings.Economy;

namespace BoardKings.Cards
{
    public class CardData
    {
        public CardType Type { get; set; }
        public BKResource GainedResources { get; set; }
        public ServerResponseDiceThrow ThrowResult { get; set; }
        public byte NewCopPosition { get; set; }
    }
}
