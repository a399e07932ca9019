/*
 * Common server response fields: result status and message, oplog metadata, missing oplog entries,
 * news, stickers and tournament data. They sit on top of the full-state snapshot fields it
 * inherits.
 */
using DataObjects.Player.Data.News;
using System.Collections.Generic;
using BoardKings.StickerSystem;
using BoardKings.Tournament.Data;

namespace BoardKings.Game.Communication
{
	public class BaseServerResponse : MockBaseStateResponse
	{
		public ServerResponseStatusType Result;

		// The server's words on a result other than OK.
		public string Message { get; set; }

		public RemotePlayerOplogMetadata MostRecentOplogMetadata { get; set; }

		public List<string> ClientMissingOpLogEntries { get; set; }

		public List<BaseNewsItem> News { get; set; }

		public List<StickerPack> Stickers { get; set; }

		public List<TournamentActionData> TournamentActionData { get; set; }

		public BaseServerResponse()
		{
		}

		/// <summary>
		/// Holds the response's raw JSON text alongside the parsed fields.
		/// </summary>
		public string RawJson { get; set; }
	}
}
