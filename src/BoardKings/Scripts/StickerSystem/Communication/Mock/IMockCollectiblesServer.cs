/*
 * Synchronous mock of the collectibles server: each method takes a request object and directly
 * returns the matching login, prize-claim or exchange response.
 */
namespace BoardKings.StickerSystem.Communication.Mock
{
    public interface IMockCollectiblesServer
    {
        ServerResponseCollectiblesLogin StickerBookLogin(ServerRequestCollectiblesLogin request);
        ServerResponseCollectiblesClaimPrize StickerBookClaimPrize(ServerRequestCollectiblesClaimPrize request);
        ServerResponseCollectiblesExchange StickerBookExchangeStickers(ServerRequestCollectiblesExchange request);
    }
}
