/*
 * Prize result of a layout game operation: an optional selection index, resource and card data.
 */
using BoardKings.Cards;
using BoardKings.Economy;

namespace BoardKings.LayoutGame
{
    public class LayoutGamePrizeData
    {
        public int? SelectionIndex { get; set; }
        public BKResource? Prize { get; set; }
        public CardData CardData { get; set; }
    }
}
