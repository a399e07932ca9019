/*
 * Pairs a sticker id with the list of mini-games attached to that sticker.
 */
using System.Collections.Generic;

namespace BoardKings.StickerSystem
{
    // Client Side
    public class ClientStickerMiniGame
    {
        public ClientStickerMiniGame()
        {
        }

        public string StickerId { get; set; }
        public List<StickerMiniGame> StickerMiniGames { get; set; }
    }
}
