using BoardKings.Appsflyer.Communication;
using BoardKings.Billing.Communication;
using BoardKings.Building;
using BoardKings.Dice.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Gatcha.Communication;
using BoardKings.GameSettings.Communications;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Popup.Communication;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.Mingleboard.Data;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Police.Communication;
using BoardKings.Quests;
using BoardKings.Steal.Communication;
using BoardKings.Themes.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward.Communication;
using Police.Communication;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// The game server played on the client: one answer per request type.
    /// </summary>
    public interface IMockServer
    {
        ServerResponseLogin MockLogin(ServerRequestLogin requestLoginData);

        ServerResponseDiceThrow MockThrow(ServerRequestThrowDice requestThrowDice);

        ServerResponseBuildingUpgrade MockUpgrade(ServerRequestBuildingUpgrade buildingData);

        ServerResponseLandingQuestPurchase MockLandingQuestPurchase(ServerRequestLandingQuestPurchase landingQuestPurchaseData);

        ServerResponseGoToBoard MockGoToBoard(ServerRequestGoToBoard serverRequestGoToBoard);

        ServerResponseAttackThrowDice MockAttackThrowDice(ServerRequestAttackThrowDice serverRequestAttackThrowDice);

        ServeResponsePayJailFine MockPayJailFine(ServerRequestPayJailFine request);

        ServerResponseChooseJailAction MockServerRequestChooseJailAction(ServerRequestChooseJailAction request);

        ServerResponseCollectJailFine MockCollectJailFine(BaseServerRequest originRequest);

        ServerResponseLeaderboard MockGetLeaderboard(ServerRequestLeaderboard request);

        ServerResponseGatchaState MockGetGatchaState(ServerRequestGatchaState request);

        ServerResponseBuyGatcha MockBuyGatcha(ServerRequestBuyGatcha request);

        ServerResponsePurchaseItem MockPurchaseItem(ServerRequestPurchaseItem request);

        ServerResponsePiggyBankMiniGame MockPiggyBankMiniGame(ServerRequestPiggyBankMiniGame request);

        ServerResponseSteal MockStealFromKing(ServerRequestSteal request);

        ServerResponseChangeAppearance MockChangeAppearance(ServerRequestChangeAppearance request);

        ServerResponseUpdateSettings MockUpdateSettings(ServerRequestUpdateSettings request);

        ServerResponseStartTransaction MockStartIAPTransaction(ServerRequestStartTransaction request);

        ServerResponseValidate MockIAPValidate(ServerRequestValidate request);

        ServerResponseCancelTransaction MockCancelIAPTransaction(ServerRequestCancelTransaction request);

        ServerResponseVideoReward MockGetVideoRewards(ServerRequestVideoReward request);

        ServerResponseInviteAllFriends MockRequestInviteAll(ServerRequestInviteAllFriends request);

        ServerResponseUnlockTheme MockRequestUnlockTheme(ServerRequestUnlockTheme request);

        ServerResponseRefreshThemeSelection MockRequestRefreshThemes(ServerRequestRefreshThemeSelection request);

        ServerResponseTwitterRewards MockGetTwitterShareRewards(ServerRequestTwitterRewards request);

        ServerResponseSetAttributionData MockSendAttributionData(ServerRequestSetAttributionData requestAttributionData);

        BaseServerResponse MockSetPlayerState(ServerRequestChangePlayerState request);

        BaseServerResponse MockSetTermsOfUse(ServerRequestTermsOfUse request);

        BaseServerResponse MockGetFullUpdate(BaseServerRequest request);
    }
}
