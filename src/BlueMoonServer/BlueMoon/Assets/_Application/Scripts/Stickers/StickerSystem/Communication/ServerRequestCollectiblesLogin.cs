/*
 * Login request for the sticker book; it sends only the base request fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.StickerSystem.Communication
{
	public class ServerRequestCollectiblesLogin : BaseServerRequest
	{
	}
}
