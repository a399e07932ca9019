/*
 * Request payload for claiming a sticker prize. It carries set, album or sticker ids, plus a
 * purchase item byte and a gifting valuables type.
 */
using BoardKings.Game.Communication;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.StickerSystem.Communication
{
	public class ServerRequestCollectiblesClaimPrize : BaseServerRequest
	{
		public string SetIdToCollect { get; set; }
		public string AlbumIdOfSetToCollect { get; set; }
		
		public string AlbumIdToCollect { get; set; }
		public string StickerId { get; set; }
		public byte PurchaseItemType { get; set; }
		public GiftingValuablesType Type { get; set; }
	}
}
