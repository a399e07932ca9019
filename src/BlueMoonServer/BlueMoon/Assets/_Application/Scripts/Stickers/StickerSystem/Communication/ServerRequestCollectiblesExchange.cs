/*
 * Request payload for a sticker exchange: sticker ids mapped to the counts to trade, plus the
 * album id.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;

namespace BoardKings.StickerSystem.Communication
{
	public class ServerRequestCollectiblesExchange : BaseServerRequest
	{
		public Dictionary<string, int> StickerIdsToExchange { get; set; }
        
        public string AlbumId { get; set; }
    }
}
