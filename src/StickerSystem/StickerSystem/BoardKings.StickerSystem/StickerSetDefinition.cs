/*
 * Plain data for one sticker set: id, an integer rarity, prize resources, prize state and its
 * stickers, which StickerInventoryMap indexes by id.
 */
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.StickerSystem
{
    public class StickerSetDefinition
    {
        public StickerSetDefinition()
        {
        }

        public string SetId { get; set; }
        public int Rarity { get; set; }
        public BKResource SetPrizeResources { get; set; }
        public StickerPrizeStateType PrizeState { get; set; }
        public List<StickerDefinition> Stickers { get; set; }
    }
}
