using DataObjects.Player.Data.News;
using System.Collections.Generic;
using BoardKings.StickerSystem;

namespace BoardKings.Game.Communication
{
	public class BaseServerResponse : MockBaseStateResponse
	{
		public ServerResponseStatusType Result;

		public RemotePlayerOplogMetadata MostRecentOplogMetadata { get; set; }

		public List<string> ClientMissingOpLogEntries { get; set; }

		public List<BaseNewsItem> News { get; set; }

		// Sticker packs won with this answer (the sticker book hands them out)
		public List<StickerPack> Stickers { get; set; }

		public BaseServerResponse()
		{
		}

		public string RawJson { get; set; }
	}
}
