/*
 * Plain data for one sticker mini-game: its type, the gift kinds it lists and the prizes it holds.
 */
using System.Collections.Generic;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.StickerSystem
{
    public class StickerMiniGame
    {
        public StickerMiniGame()
        {
        }

        
        public MiniGameType Type { get; set; }
        public List<GiftingValuablesType> Gifts { get; set; }
        public List<Prize> Prizes { get; set; }
    }
}
