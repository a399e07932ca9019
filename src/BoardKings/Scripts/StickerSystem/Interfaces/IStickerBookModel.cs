/*
 * Holds a sticker book definition given to Initialize, its inventory map, gained resources, and
 * cop positions as bytes; SearchForPendingRewards returns a bool for a reward context.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.LoginSettings;

namespace BoardKings.StickerSystem
{
    public interface IStickerBookModel
    {
        void Initialize(StickerBookDefinition book);
        StickerBookDefinition Book { get; }
        StickerInventoryMap Map { get; }
        BKResource GainedResource { get; set; }
        List<byte> CopsPositions { get; set; }
        bool SearchForPendingRewards(StickerRewardEventContext rewardContext);
    }
}
