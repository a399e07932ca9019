/*
 * Tournament prize list reply: prizes per leaderboard position, an optional theme id, a
 * leaderboard id, an album id and sticker pack details.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;
using BoardKings.PlayerTrial.Data;
using BoardKings.StickerSystem;

namespace BoardKings.Tournament.Communication
{
    public class ServerResponseTournamentPrizes : BaseServerResponse
    {
        public List<LeaderboardPositionPrize<GiftingValuablesType>> PositionPrizes { get; set; }

        public byte? ThemeId { get; set; }
        
        public string LeaderBoardId { get; set; }
        
        /// <summary>
        /// Keyed by int like PacksInfo below; this one maps each key to a style string, PacksInfo
        /// to pack details.
        /// </summary>
        public Dictionary<int, string> PackStyles { get; set; }
        public string AlbumId { get; set; }

        public Dictionary<int, StickerPackPrizeInfo> PacksInfo { get; set; } 

    }

    /// <summary>
    /// Details of one sticker pack prize: rarity label text, sticker count and rarity.
    /// </summary>
    public class StickerPackPrizeInfo
    {
        public string StickersOfRarityText{ get; set; }
        public int StickerCount { get; set; }
        public StickerRarityType StickerRarity { get; set; }
    }
}
