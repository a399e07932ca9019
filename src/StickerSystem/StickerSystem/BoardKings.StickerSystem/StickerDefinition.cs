/*
 * Plain data for one sticker: name, id, style, rarity, story text, owned amount, type and attached
 * mini-games.
 */
using System.Collections.Generic;
using MideRel.Extensions;

namespace BoardKings.StickerSystem
{
    public class StickerDefinition
    {
        public StickerDefinition()
        {
        }

        #region Properties

        public string StickerName { get; set; }

        public string StickerId { get; set; }
        public string StickerStyle { get; set; }
        public StickerRarityType Rarity { get; set; }
        public string StoryText { get; set; }
        public int AmountOwned { get; set; }
        public StickerType StickerType { get; set; }
        public List<StickerMiniGame> StickerMiniGames { get; set; }

        /// <summary>
        /// Gives the first mini-game whose Type is Scratchable, found with List.Find. It is null
        /// when none matches, or when IsNullOrEmpty reports the list as null or empty.
        /// </summary>
        public StickerMiniGame LuckyStickerMinigame =>
            !StickerMiniGames.IsNullOrEmpty() ?
                StickerMiniGames.Find(x => x.Type == MiniGameType.Scratchable) :
                null;

        #endregion
    }
}
