/*
 * Answers a request at once, inside the constructor. GetEndPoint strips the query and picks the
 * longest Answers key that the url's path ends with after a slash, or equals. The matching entry,
 * built by Answer, parses the UTF-8 request JSON into its request type and calls the IMockServer
 * method. The returned object is then serialized back to JSON in Text. Any failure along that path
 * lands in Error instead. IsDone is already true when the constructor returns, so the bus never
 * waits on anything.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BoardKings.Appsflyer.Communication;
using BoardKings.Billing.Communication;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Dice.Communication;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.FriendConnector.Communication.Requests;
using BK.FriendConnector;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Gatcha.Communication;
using BoardKings.GameSettings.Communications;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Popup.Communication;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.LevelUp.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.MissonQuest.Communication;
using BoardKings.Police.Communication;
using BoardKings.Quests;
using BoardKings.Steal.Communication;
using BoardKings.StickerSystem.Communication;
using BoardKings.StickerSystem.Communication.Mock;
using BoardKings.Themes.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward.Communication;
using MideRel.ServerComms.Interfaces;
using Newtonsoft.Json;
using Police.Communication;

namespace BoardKings.Game.ServerMock.Communicator
{
    /// <summary>
    /// Carries a request to the client's mock server instead of the network: the endpoint (the end of the url) chooses
    /// the IMockServer answer, which comes back as the JSON text a server would send. An endpoint the mock server has
    /// no answer for, or an answer that throws, comes back as a server error.
    /// </summary>
    public class RequestResponseBusMock : IRequestResponseBus
    {
        /// <summary>
        /// Every failure's Error starts with this prefix. {0} takes the reason: for a missing
        /// answer it holds the url, and for a thrown answer the endpoint and the full exception
        /// text.
        /// </summary>
        private const string SERVER_ERROR_FORMAT = "500 Internal Server Error: {0}";

        /// <summary>
        /// TypeNameHandling.Auto writes a $type name only where a value's runtime type differs from
        /// its declared type, such as a derived item held in a list of its base type.
        /// ReferenceLoopHandling.Ignore skips a reference that would loop back to an object already
        /// being written, instead of throwing.
        /// </summary>
        private static readonly JsonSerializerSettings ResponseSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        /// <summary>
        /// Maps each endpoint string to a function that takes the server and the raw request JSON.
        /// The keys must be distinct: two constants with the same value make this initializer throw
        /// when the type is first used, and then no request could be answered. Entries that cast
        /// the server to MockServer, IMockCollectiblesServer or IMockMissionsServer throw
        /// InvalidCastException for an IMockServer of another type, and the constructor turns that
        /// into Error for that endpoint only.
        /// </summary>
        private static readonly Dictionary<string, Func<IMockServer, string, object>> Answers = new Dictionary<string, Func<IMockServer, string, object>>
        {
            { ServerEndpointsConsts.LOGIN, Answer<ServerRequestLogin>((server, request) => server.MockLogin(request)) },
            { ServerEndpointsConsts.THROW_DICE, Answer<ServerRequestThrowDice>((server, request) => server.MockThrow(request)) },
            { ServerEndpointsConsts.BUILD, Answer<ServerRequestBuildingUpgrade>((server, request) => server.MockUpgrade(request)) },
            { ServerEndpointsConsts.BUY_LANDING_QUEST, Answer<ServerRequestLandingQuestPurchase>((server, request) => server.MockLandingQuestPurchase(request)) },
            { ServerEndpointsConsts.START_QUICK_RECOVERY_QUEST, Answer<ServerRequestStartQuickRecovery>((server, request) => ((MockServer)server).MockStartQuickRecovery(request)) },
            { ServerEndpointsConsts.SELECT_PERK, Answer<ServerRequestSelectUpgradePerk>((server, request) => ((MockServer)server).MockSelectUpgradePerk(request)) },
            { ServerEndpointsConsts.BUY_POLICE_REFRESH_OFFER, Answer<ServerRequestBuyPoliceRefreshOffer>((server, request) => ((MockServer)server).MockBuyPoliceRefreshOffer(request)) },
            { ServerEndpointsConsts.GO_TO_OTHER_BOARD, Answer<ServerRequestGoToBoard>((server, request) => server.MockGoToBoard(request)) },
            { ServerEndpointsConsts.REMOTE_THROW_DICE, Answer<ServerRequestAttackThrowDice>((server, request) => server.MockAttackThrowDice(request)) },
            { ServerEndpointsConsts.PAY_JAIL_FINE, Answer<ServerRequestPayJailFine>((server, request) => server.MockPayJailFine(request)) },
            { ServerEndpointsConsts.CHOOSE_JAIL_ACTION, Answer<ServerRequestChooseJailAction>((server, request) => server.MockServerRequestChooseJailAction(request)) },
            { ServerEndpointsConsts.COLLECT_JAIL_FINE, Answer<BaseServerRequest>((server, request) => server.MockCollectJailFine(request)) },
            { ServerEndpointsConsts.LEADERBOARD, Answer<ServerRequestLeaderboard>((server, request) => server.MockGetLeaderboard(request)) },
            { ServerEndpointsConsts.GET_GATCHA_STATE, Answer<ServerRequestGatchaState>((server, request) => server.MockGetGatchaState(request)) },
            { ServerEndpointsConsts.BUY_GATCHA, Answer<ServerRequestBuyGatcha>((server, request) => server.MockBuyGatcha(request)) },
            { ServerEndpointsConsts.PURCHASE_SHOP_ITEM, Answer<ServerRequestPurchaseItem>((server, request) => server.MockPurchaseItem(request)) },
            { ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT, Answer<ServerRequestPiggyBankMiniGame>((server, request) => server.MockPiggyBankMiniGame(request)) },
            { ServerEndpointsConsts.CARROT_KING_MINIGAME, Answer<ServerRequestSteal>((server, request) => server.MockStealFromKing(request)) },
            { ServerEndpointsConsts.CHANGE_APPEARANCE, Answer<ServerRequestChangeAppearance>((server, request) => server.MockChangeAppearance(request)) },
            { ServerEndpointsConsts.UPDATE_SETTINGS, Answer<ServerRequestUpdateSettings>((server, request) => server.MockUpdateSettings(request)) },
            { ServerEndpointsConsts.IAP_START_TRANSACTION, Answer<ServerRequestStartTransaction>((server, request) => server.MockStartIAPTransaction(request)) },
            { ServerEndpointsConsts.IAP_VALIDATE, Answer<ServerRequestValidate>((server, request) => server.MockIAPValidate(request)) },
            { ServerEndpointsConsts.IAP_CANCEL_TRANSACTION, Answer<ServerRequestCancelTransaction>((server, request) => server.MockCancelIAPTransaction(request)) },
            { ServerEndpointsConsts.PROMO_POPUP_SETUP, Answer<ServerRequestPromotionalPopups>((server, request) => ((MockServer)server).MockPromotionalPopupSetup(request)) },
            { ServerEndpointsConsts.CLAIM_VIDEO_REWARD, Answer<ServerRequestVideoReward>((server, request) => server.MockGetVideoRewards(request)) },
            { ServerEndpointsConsts.INVITE_ALL_FRIENDS, Answer<ServerRequestInviteAllFriends>((server, request) => server.MockRequestInviteAll(request)) },
            { ServerEndpointsConsts.UNLOCK_THEME, Answer<ServerRequestUnlockTheme>((server, request) => server.MockRequestUnlockTheme(request)) },
            { ServerEndpointsConsts.REFRESH_THEME_SELECTION, Answer<ServerRequestRefreshThemeSelection>((server, request) => server.MockRequestRefreshThemes(request)) },
            { ServerEndpointsConsts.CLAIM_TWITTER_REWARD, Answer<ServerRequestTwitterRewards>((server, request) => server.MockGetTwitterShareRewards(request)) },
            { ServerEndpointsConsts.SET_ATTRIBUTION_DATA, Answer<ServerRequestSetAttributionData>((server, request) => server.MockSendAttributionData(request)) },
            { ServerEndpointsConsts.AUTOMATION_SET_PLAYER_STATE, Answer<ServerRequestChangePlayerState>((server, request) => server.MockSetPlayerState(request)) },
            { ServerEndpointsConsts.SET_TERMS_OF_USE, Answer<ServerRequestTermsOfUse>((server, request) => server.MockSetTermsOfUse(request)) },
            { ServerEndpointsConsts.GET_FULL_UPDATE, Answer<BaseServerRequest>((server, request) => server.MockGetFullUpdate(request)) },
            { ServerEndpointsConsts.LIST_FRIENDS, Answer<ServerRequestListFriends>((server, request) => server.MockListFriends(request)) },
            { ServerEndpointsConsts.LIST_FRIENDSHIP_INVITES, Answer<ServerRequestListFriendshipInvites>((server, request) => server.MockListFriendshipInvites(request)) },
            { ServerEndpointsConsts.SEARCH_FRIEND, Answer<ServerRequestSearchFriend>((server, request) => server.MockSearchFriend(request)) },
            { ServerEndpointsConsts.INVITE_PLAYER, Answer<ServerRequestInvitePlayer>((server, request) => server.MockInvitePlayer(request)) },
            { ServerEndpointsConsts.APPROVE_FRIEND_REQUEST, Answer<ServerRequestApproveFriendRequest>((server, request) => server.MockApproveFriendRequest(request)) },
            { ServerEndpointsConsts.IGNORE_FRIEND_REQUEST, Answer<ServerRequestIgnoreFriendRequest>((server, request) => server.MockIgnoreFriendRequest(request)) },
            { ServerEndpointsConsts.BLOCK_PLAYER, Answer<ServerRequestBlockPlayer>((server, request) => server.MockBlockPlayer(request)) },
            { ServerEndpointsConsts.CLAIM_FRIEND_PRIZE, Answer<ServerRequestClaimFriendPrize>((server, request) => server.MockClaimFriendPrize(request)) },
            { ServerEndpointsConsts.GET_MISSING_OPLOGS, Answer<BaseServerRequest>((server, request) => server.MockGetMissingOpLogs(request)) },
            { ServerEndpointsConsts.STICKER_BOOK_LOGIN, Answer<ServerRequestCollectiblesLogin>((server, request) => ((IMockCollectiblesServer)server).StickerBookLogin(request)) },
            { ServerEndpointsConsts.STICKER_BOOK_COLLECT_PRIZE, Answer<ServerRequestCollectiblesClaimPrize>((server, request) => ((IMockCollectiblesServer)server).StickerBookClaimPrize(request)) },
            { ServerEndpointsConsts.STICKER_BOOK_EXCHANGE, Answer<ServerRequestCollectiblesExchange>((server, request) => ((IMockCollectiblesServer)server).StickerBookExchangeStickers(request)) },
            { ServerEndpointsConsts.MISSIONS_LOGIN, Answer<ServerRequestMissionsLogin>((server, request) => ((IMockMissionsServer)server).MockMissionsLogin(request)) },
            { ServerEndpointsConsts.SPIN_MISSION_WHEEL, Answer<ServerRequestSpinMissionWheel>((server, request) => ((IMockMissionsServer)server).MockSpinMissionWheel(request)) },
            { ServerEndpointsConsts.BUY_QUEST_ITEMS, Answer<BoardKings.Layouts.ServerRequestBuyQuestItems>((server, request) => ((MockServer)server).MockBuyQuestItems(request)) },
            { ServerEndpointsConsts.LAYOUT_TRANSITION, Answer<BoardKings.Layouts.ServerRequestLayoutTransition>((server, request) => ((MockServer)server).MockLayoutTransition(request)) },
        };

        /// <summary>
        /// Does all the work at once, so the result is in Text or Error by the time the instance
        /// exists. The headers are not read.
        /// </summary>
        public RequestResponseBusMock(IMockServer mockServer, string url, byte[] serializedRequest, Dictionary<string, string> headers)
        {
            string endPoint = GetEndPoint(url);
            Func<IMockServer, string, object> answer;

            // A null endpoint comes either from a null url or from a path that no key matches.
            // Both give the same error, and a null url shows as empty text in the message.
            if (endPoint == null || !Answers.TryGetValue(endPoint, out answer))
            {
                Error = string.Format(SERVER_ERROR_FORMAT, "the mock server has no answer for " + url);
            }
            else
            {
                try
                {
                    // A missing body becomes an empty JSON object, so the answer gets a request
                    // with default field values rather than DeserializeObject failing on null
                    // text.
                    string requestJson = serializedRequest == null ? "{}" : Encoding.UTF8.GetString(serializedRequest);
                    // Request parsing and the answer both run inside this try. A malformed request
                    // body, a failed cast or an exception inside the mock server therefore all
                    // reach the catch below. An answer of null still serializes, as the text null.
                    Text = JsonConvert.SerializeObject(answer(mockServer, requestJson), ResponseSerializerSettings);
                }
                catch (Exception exception)
                {
                    // The exception's string includes its type, message and stack trace, so the
                    // endpoint and the cause travel together in one Error line.
                    Error = string.Format(SERVER_ERROR_FORMAT, endPoint + ": " + exception);
                }
            }

            // Set on both paths, after Text or Error, so a reader that waits on IsDone sees the
            // finished result.
            IsDone = true;
        }

        /// <summary>
        /// The constructor sets exactly one of Text and Error; the other stays null.
        /// </summary>
        public string Text { get; private set; }

        public string Error { get; private set; }

        public bool IsDone { get; private set; }

        /// <summary>
        /// The bus holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Adapts a typed answer to the dictionary's shape. The returned closure parses the JSON
        /// into TRequest with default serializer settings, then calls the typed function, so each
        /// entry names its request type only once.
        /// </summary>
        private static Func<IMockServer, string, object> Answer<TRequest>(Func<IMockServer, TRequest, object> answer)
        {
            return (server, requestJson) => answer(server, JsonConvert.DeserializeObject<TRequest>(requestJson));
        }

        /// <summary>
        /// Returns the Answers key the url ends on, or null. Matching is ordinal and
        /// case-sensitive, and the key must be the whole path or follow a slash, so a key never
        /// matches the tail of a longer word. Example: with keys "y" and "x/y", the path "host/x/y"
        /// matches both and the longer "x/y" wins, while "host/xy" matches neither.
        /// </summary>
        private static string GetEndPoint(string url)
        {
            if (url == null)
            {
                return null;
            }

            // Only the part before the first '?' is compared, so query parameters never affect the
            // choice. A url without '?' is compared whole.
            int queryStart = url.IndexOf('?');
            string path = queryStart < 0 ? url : url.Substring(0, queryStart);
            string endPoint = null;

            foreach (string candidate in Answers.Keys)
            {
                bool matches = path == candidate || path.EndsWith("/" + candidate, StringComparison.Ordinal);
                // Keeping the longest match makes the result independent of the dictionary's
                // enumeration order when one key is a slash-separated tail of another.
                if (matches && (endPoint == null || candidate.Length > endPoint.Length))
                {
                    endPoint = candidate;
                }
            }

            return endPoint;
        }
    }
}
