/*
 * Per-tier data handed from the challenge info mediator to its view; TierScore is preformatted
 * text and StickerRewardVisualData may be null.
 */
using System.Collections.Generic;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.GUI.Challenge
{
    public class ChallengeTierInfo
    {
        public int TierNumber;
        public string TierScore;
        public bool IsCurrentPlayerTier;
        public List<ValuableGift<GiftingValuablesType>> Prizes;
        public StickerPackBadgeVisualData StickerRewardVisualData;
    }
}
