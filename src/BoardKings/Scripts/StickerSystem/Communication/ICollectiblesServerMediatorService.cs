/*
 * Asynchronous sticker book server calls: login, claiming a set prize by album and set id,
 * claiming a mini-game prize for a sticker with a gifting type, and exchanging stickers given as a
 * string-to-int map.
 */
using System.Collections.Generic;
using BoardKings.PlayerTrial.Data;
using BoardKings.StickerSystem.Communication;
using RSG;

namespace BoardKings.StickerSystem.Communication
{
    public interface ICollectiblesServerMediatorService
    {
        IPromise<ServerResponseCollectiblesLogin> StickerBookLogin();
        IPromise<ServerResponseCollectiblesClaimPrize> StickerBookClaimPrize(string albumId, string setId);
        IPromise<ServerResponseCollectiblesClaimPrize> StickerBookClaimMiniGamePrize(string stickerId, GiftingValuablesType giftType);
        IPromise<ServerResponseCollectiblesExchange> StickerBookExchangeStickers(string albumId, Dictionary<string, int> stickerIds);
    }
}
