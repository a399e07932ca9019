/*
 * Server reply to a sticker exchange: resources gained, remaining sticker counts by id, and
 * seconds left on the trade lock.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.StickerSystem.Communication
{
	public class ServerResponseCollectiblesExchange : BaseServerResponse
	{
        public BKResource GainedResources { get; set; }
		public Dictionary<string, int> StickerIdsLeft { get; set; }
		public int TradeLockRemainingTimeInSec { get; set; }
	}
}
