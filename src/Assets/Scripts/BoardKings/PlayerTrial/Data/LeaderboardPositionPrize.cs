/*
 * Prize data types: an amount of some valuable; a leaderboard prize made of such gifts, for
 * positions chosen by an operator and up to two values; and a trial prize with resource, theme and
 * sticker details.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.GUI;

namespace BoardKings.PlayerTrial.Data
{
    public class ValuableGift<T>
    {
        public long Amount { get; set; }
        public T Valuable { get; set; }
    }

    public class LeaderboardPositionPrize<T>
    {
        public List<ValuableGift<T>> GiftValuablesAmount { get; set; }
        
        public string Name { get; set; }

        public PositionOperatorType PositionOperator { get; set; }

        /// <summary>
        /// Two operand slots for PositionOperator; how they combine depends on the operator type.
        /// </summary>
        public int PositionOperatorValue1 { get; set; }

        public int PositionOperatorValue2 { get; set; }
    }

    public class TrialPrize
    {
        /// <summary>
        /// The theme id may be null; the sticker fields are set separately after construction.
        /// </summary>
        public TrialPrize(BKResource resource, byte? themeId)
        {
            Resource = resource;
            ThemeId = themeId;
        }
        public BKResource Resource { get; set; } 
        
        public byte? ThemeId { get; set; }

        public StickerPackBadgeVisualData StickerPackData { get; set; }
        public bool HasRealStickers { get; set; }
    }
}
