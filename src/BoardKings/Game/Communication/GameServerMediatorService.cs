/*
 * Turns game actions into game-server requests and routes the replies back into the game.
 * GenerateServerRequest builds each request from the user id and session token saved at login.
 * Most requests then go through SendSessionRequest, which stamps the current op-log metadata, and
 * on to SendRequest, which checks connectivity and counts pending calls. Each reply passes through
 * ValidateResponse, which raises error popups, reconnects and analytics reports, before its
 * handler settles a promise or dispatches an injected signal, often after a full-state update.
 * RequestLogin has to succeed first, because it stores the id and token that later requests carry.
 */
using System;
using System.Collections.Generic;
using BoardKings.Game.Communication.Fake;
using BoardKings.Game.Communication.Server;
using BoardKings.Dice;
using BoardKings.Dice.Communication;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Mingleboard.Data;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.ServerObjects;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Analytics.Events;
using BoardKings.Admin;
using BoardKings.Player;
using BoardKings.Police;
using BoardKings.Building.Signals;
using BoardKings.Appsflyer.Communication;
using BoardKings.Billing.Communication;
using BoardKings.GameSettings.Communications;
using BoardKings.Gatcha.Communication;
using BoardKings.GUI.Invite.Communication;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.GUI.Leaderboard.Communication.Signals;
using BoardKings.MiniGames.PiggyBank.Communication.Signals;
using BoardKings.Mingleboard.Signals;
using BoardKings.Police.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Gatcha;
using BoardKings.Quests;
using BoardKings.Steal;
using BoardKings.Steal.Communication;
using BoardKings.Themes.Communication;
using BoardKings.Twitter.Communication;
using BoardKings.VideoReward;
using BoardKings.VideoReward.Communication;
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using BoardKings.Utils;
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.Game.Signals;
using MideRel.ServerComms.GameServerComms;
using BoardKings.Themes;
using UnityEngine;
using MideRel.Configuration.Interfaces;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using MideRel.Extensions;
using MideRel.Configuration.BuiltIn;
using strange.extensions.injector.api;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using MideRel.Utils;
using BoardKings.Analytics.Signals;
using BoardKings.Economy;
using BoardKings.FriendConnector.Communication.Requests;
using BoardKings.FriendConnector.Communication.Responses;
using BoardKings.GUI.AdminPanel.Communication;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.Popup.Communication;
using BoardKings.Landmarks;
using BoardKings.LayoutGame;
using BoardKings.Layouts;
using BoardKings.LevelUp.Communication;
using BoardKings.LoginSettings;
using BoardKings.MissonQuest.Communication;
using BoardKings.PartyMode.Communication;
using BoardKings.PlayerTrial.Data;
using BoardKings.Population;
using BoardKings.StickerSystem.Communication;
using BoardKings.Tournament.Communication;
using BK.FriendConnector;
using Police.Communication;

namespace BoardKings.Game.Communication
{
    /// <summary>
    /// Responsible for creating and dispatching server requests to the game server
    /// </summary>
    public class GameServerMediatorService : IGameServerMediatorService, ICollectiblesServerMediatorService
    {
        /// <summary>
        /// Taken from the Key of a successful login reply and copied into every request that
        /// GenerateServerRequest builds. It stays null until a login succeeds.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Taken from the player data in the login reply and copied into generated requests.
        /// InternalProcessLoginResponse is the only place that writes this field or _userId.
        /// </summary>
        private string _sessionToken;

        /// <summary>
        /// Attached by SendSessionRequest to each session request as LastReceivedOpLog. It starts
        /// as an empty instance and changes only through SetNextRequestOpLogMetadata, so every
        /// session request carries the value that was last set.
        /// </summary>
        RemotePlayerOplogMetadata _nextRequestRemotePlayerOplogMetadata = new RemotePlayerOplogMetadata();

        /// <summary>
        /// SendRequest increments this just before handing a request to the communicator and
        /// decrements it in the reply callback, and HasRequestsInQueue reads it. Calls made
        /// directly on ServerCommunicator.SendRequest never touch it.
        /// </summary>
        private int _pendingRequestsCount;

        /// <summary>
        /// Raised by SendRequest with the reply data after the per-request callback has run. It
        /// fires for every reply that comes back through that method, whether or not the reply
        /// later validated.
        /// </summary>
        public event Action<BaseServerResponse> ResponseReceived;

        #region Injections

        /// <summary>
        /// Resolves IServerCommunicator and IPopulationService at the moment they are used, not at
        /// injection time.
        /// </summary>
        [Inject]
        public IInjectionBinder InjectionBinder { get; private set; }

        [Inject]
        public IAdminModel AdminModel { get; private set; }

        [Inject]
        public BoardKings.Services.IMultiplierService MultiplierService { get; private set; }

        /// <summary>
        /// GenerateServerRequest calls it to fill the hash fields on each request it builds.
        /// </summary>
        [Inject]
        public IMockRequestHasher MockRequestHasher { get; private set; }

        [Inject]
        public ResponseDiceThrowSignal ResponseDiceThrowSignal { get; set; }

        [Inject]
        public ResponseBuildingUpgradeSuccessSignal ResponseBuildingUpgradeSuccessSignal { get; set; }

        [Inject]
        public ResponseGoToBoardSuccessSignal ResponseGoToBoardSuccessSignal { get; private set; }

        [Inject]
        public ResponseGoToBoardFailedSignal ResponseGoToBoardFailedSignal { get; private set; }

        [Inject]
        public ResponseAttackDiceThrowSuccessSignal ResponseAttackDiceThrowSuccessSignal { get; private set; }

        [Inject]
        public ResponsePayJailFineSuccessSignal ResponsePayJailFineSuccessSignal { get; set; }

        [Inject]
        public ResponsePayJailFineFailedSignal ResponsePayJailFineFailedSignal { get; private set; }

        [Inject]
        public ResponseItemPurchaseSignal ResponseItemPurchaseSignal { get; private set; }

        [Inject]
        public ResponsePiggyBankMiniGameResultSignal ResponsePiggyBankMiniGameResultSignal { get; private set; }

        [Inject]
        public FullStateUpdateSignal FullStateUpdateSignal { get; private set; }

        [Inject]
        public ResponseLeaderboardSignal ResponseLeaderboardSignal { get; private set; }

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        /// <summary>
        /// Checked before every SendRequest. ValidateResponse also updates it by resetting the
        /// retry count and reporting successful connections.
        /// </summary>
        [Inject]
        public IConnectivityService ConnectivityService { get; set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; set; }

        [Inject]
        public ResponseValidationFailedSignal ResponseValidationFailedSignal { get; private set; }

        [Inject]
        public ReportAnalyticsErrorSignal ReportAnalyticsErrorSignal { get; private set; }

        [Inject]
        public ReconnectSignal ReconnectSignal { get; set; }

        [Inject]
        public ILocalPlayerService LocalPlayerService { get; private set; }
        #endregion


        /// <summary>
        /// Asks the binder on every access, so each call uses whatever is bound to
        /// IServerCommunicator at that moment.
        /// </summary>
        public IServerCommunicator ServerCommunicator
        {
            get
            {
                return InjectionBinder.GetInstance<IServerCommunicator>();
            }
        }

        #region Login

        /// <summary>
        /// Builds the request by hand instead of through GenerateServerRequest, since no user id or
        /// session token exists yet. It is sent through SendRequest rather than SendSessionRequest,
        /// so it carries no op-log metadata.
        /// </summary>
        public virtual IPromise<ServerResponseLogin> RequestLogin(RequestLoginData requestLoginData)
        {
            var promise = new Promise<ServerResponseLogin>();

            // EndTutorial is true when an avatar was selected and null otherwise, so a login
            // without an avatar choice leaves the tutorial flag unset. GameVersion is read from
            // the build configuration's BundleVersion.
            ServerRequestLogin loginRequest = new ServerRequestLogin
            {
                AccessToken = requestLoginData.FBAccessToken,
                FBBusinessToken = requestLoginData.FBBusinessToken,
                CountryCode = requestLoginData.CountryCode,
                FBID = requestLoginData.FBID,
                TPID = requestLoginData.TPID,
                UDID = requestLoginData.UDID,
                DeviceToken = requestLoginData.PushNotificationsToken,
                Platform = requestLoginData.Platform.ToServerPlatformType(),
                GameVersion = ConfigurationManager.GetConfiguration<BuildConfiguration>().BundleVersion,
                EndTutorial = requestLoginData.SelectedAvatarId == null ? (bool?)null : true,
                AvatarIndex = requestLoginData.SelectedAvatarId,
                Name = requestLoginData.Name
            };
            Action<ServerRequestLogin, Response<ServerResponseLogin>> callback =
                delegate (ServerRequestLogin originRequest, Response<ServerResponseLogin> response)
                    {

                        // The promise is settled in InternalProcessLoginResponse. For some server
                        // results it is neither dispatched nor failed.
                        InternalProcessLoginResponse(response, promise);
                    };
            SendRequest(ServerEndpointsConsts.LOGIN, loginRequest, callback);

            return promise;
        }

        #endregion

        #region Twitter

        /// <summary>
        /// Claims the reward regarding twitter sharing ... Makes a call to the server
        /// </summary>
        public RSG.IPromise GetTwitterShareRewards()
        {
            // Returns an RSG promise with no payload, unlike the strange Promise used by login and
            // attribution. Callers learn only whether the claim succeeded.
            var promise = new RSG.Promise();
            var request = GenerateServerRequest<ServerRequestTwitterRewards>();

            Action<ServerRequestTwitterRewards, Response<ServerResponseTwitterRewards>> onResponse =
                delegate (ServerRequestTwitterRewards r, Response<ServerResponseTwitterRewards> response)
                {
                    // validateServerResponse is true, so a reply whose Result is not OK rejects
                    // the promise even when the transport status is Ok.
                    if (ValidateResponse(response, ServerEndpointsConsts.CLAIM_TWITTER_REWARD, true))
                    {
                        promise.Resolve();
                    }
                    else
                    {
                        // Rejects with a null reason. Error details reach the player only through
                        // the popups and reports that ValidateResponse has already raised.
                        promise.Reject(null);
                    }
                };

            SendSessionRequest(ServerEndpointsConsts.CLAIM_TWITTER_REWARD, request, onResponse);
            return promise;
        }

        #endregion

        #region Appsflyer
        public IPromise<ServerResponseSetAttributionData> SendAttributionData(string appsflyerId, string rawConversionData)
        {
            var promise = new Promise<ServerResponseSetAttributionData>();
            // The id and the raw conversion data are set after GenerateServerRequest has filled
            // the session fields and hashes.
            var request = GenerateServerRequest<ServerRequestSetAttributionData>();
            request.AppsFlyerId = appsflyerId;
            request.RawAttributionData = rawConversionData;

            Action<ServerRequestSetAttributionData, Response<ServerResponseSetAttributionData>> onResponse =
                delegate (ServerRequestSetAttributionData r, Response<ServerResponseSetAttributionData> response)
                {
                    InternalProcessSetAttributionDataResponse(response, promise);
                };

            SendSessionRequest(ServerEndpointsConsts.SET_ATTRIBUTION_DATA, request, onResponse);
            return promise;
        }

        #endregion

        #region VideoReward

        /// <summary>
        /// cheatForceReward is sent as CheatAssumeUserWatchedVideo, and the trigger is sent as
        /// TriggeredBy.
        /// </summary>
        public IPromise<ServerResponseVideoReward> GetVideoRewards(RewardVideoSequenceTriggerType trigger, bool cheatForceReward = false)
        {
            var request = GenerateServerRequest<ServerRequestVideoReward>();
            request.CheatAssumeUserWatchedVideo = cheatForceReward;
            request.TriggeredBy = trigger;

            var promise = new Promise<ServerResponseVideoReward>();
            Action<ServerRequestVideoReward, Response<ServerResponseVideoReward>> onResponse =
                 delegate (ServerRequestVideoReward r, Response<ServerResponseVideoReward> response)
                 {
                     InternalProcessGetVideoRewardsResponse(response, promise);
                 };
            SendSessionRequest(ServerEndpointsConsts.CLAIM_VIDEO_REWARD, request, onResponse);

            return promise;
        }

        /// <summary>
        /// A valid reply's data is handed to listeners through Dispatch. Any validation failure
        /// ends in ReportFail(null), including a logical error Result, because
        /// validateServerResponse is true.
        /// </summary>
        private void InternalProcessGetVideoRewardsResponse(Response<ServerResponseVideoReward> response, IPromise<ServerResponseVideoReward> promise)
        {
            if (ValidateResponse(response, ServerEndpointsConsts.CLAIM_VIDEO_REWARD, true))
            {
                promise.Dispatch(response.ResponseData);
            }
            else
            {
                promise.ReportFail(null);
            }
        }


        #endregion

        /// <summary>
        /// Follows the same pattern as the video reward handler: Dispatch on a valid reply,
        /// ReportFail(null) on any validation failure, logical errors included.
        /// </summary>
        private void InternalProcessSetAttributionDataResponse(Response<ServerResponseSetAttributionData> response, IPromise<ServerResponseSetAttributionData> promise)
        {
            if (ValidateResponse(response, ServerEndpointsConsts.SET_ATTRIBUTION_DATA, true))
            {
                promise.Dispatch(response.ResponseData);
            }
            else
            {
                promise.ReportFail(null);
            }
        }

        #region GetMissingOPLogs

        /// <summary>
        /// Sends a bare session request with no callback. No handler validates the reply; it only
        /// goes through SendRequest's pending count and the ResponseReceived event.
        /// </summary>
        public virtual void RequestMissingOpLogs()
        {
            var request = GenerateServerRequest<BaseServerRequest>();
            SendSessionRequest<BaseServerRequest, BaseServerResponse>(ServerEndpointsConsts.GET_MISSING_OPLOGS, request);
        }

        #endregion

        /// <summary>
        /// Affects only requests stamped after this call. Requests that were already sent keep the
        /// metadata they had.
        /// </summary>
        public void SetNextRequestOpLogMetadata(RemotePlayerOplogMetadata remotePlayerOplogMetadata)
        {
            _nextRequestRemotePlayerOplogMetadata = remotePlayerOplogMetadata;
        }

        /// <summary>
        /// Validates with validateServerResponse false so that login-specific results reach the
        /// checks below instead of failing generically. For example, a reply with transport status
        /// Ok and Result ClientOutdated passes ValidateResponse, skips this branch and shows the
        /// breaking-changes popup.
        /// </summary>
        private void InternalProcessLoginResponse(Response<ServerResponseLogin> response, Promise<ServerResponseLogin> loginPromise)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.LOGIN, validateServerResponse: false, reloginOnFail: true) ||
                response.ResponseData.Result == ServerResponseStatusType.InvalidRequest ||
                response.ResponseData.Result == ServerResponseStatusType.NullRequest ||
                response.ResponseData.Result == ServerResponseStatusType.ParsingError)
            {
                // The exception carries the code from ErrorCodeUtils and the transport error
                // message, which may be null.
                var gameServerCommunicationException = GetServerException(ServerEndpointsConsts.LOGIN, response);
                loginPromise.ReportFail(gameServerCommunicationException);
                return;
            }

            // For version mismatches the promise is left unsettled, and the critical
            // breaking-changes popup takes over.
            if (response.ResponseData.Result == ServerResponseStatusType.ClientOutdated ||
                response.ResponseData.Result == ServerResponseStatusType.ServerOutdated)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.BreakingChanges, null, PopupPriorityType.Critical));
                return;
            }

            // ValidateResponse treats LoginValidationError as a non-error, which is why it reaches
            // this check. The promise again stays unsettled, and a critical popup is shown.
            if (response.ResponseData.Result == ServerResponseStatusType.LoginValidationError)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.CantConnectFacebook, null, PopupPriorityType.Critical));
                return;
            }

            // Stored before Dispatch, so any handler the dispatch runs already builds requests
            // with the new id and token.
            _userId = response.ResponseData.Key;
            _sessionToken = response.ResponseData.Player.SessionToken;

            loginPromise.Dispatch(response.ResponseData);
        }

        #region Throw Dice

        public void RequestThrowDice()
        {
            // Carries the multiplier currently selected in MultiplierService.
            ServerRequestThrowDice request = GenerateServerRequest<ServerRequestThrowDice>();
            request.MultiplierId = MultiplierService.CurrentMultiplierId;

            // A dice result queued in the admin model is copied into the request and then cleared,
            // so it applies to this one throw only. Copying the list keeps later edits to the
            // admin value out of the request.
            if (AdminModel.NextThrowDiceResult != null)
            {
                request.DebugDiceResult = new List<byte>(AdminModel.NextThrowDiceResult);
                AdminModel.NextThrowDiceResult = null;
            }

            SendSessionRequest<ServerRequestThrowDice, ServerResponseDiceThrow>(ServerEndpointsConsts.THROW_DICE, request, ProcessThrowResponse);
        }

        /// <summary>
        /// Order matters here. The full-state signal is dispatched first, then the throw result,
        /// then the movement start, so state listeners are notified before the other two.
        /// </summary>
        protected virtual void ProcessThrowResponse(ServerRequestThrowDice serverRequestThrowDice,
            Response<ServerResponseDiceThrow> response)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.THROW_DICE)) return;

            FullStateUpdate(response.ResponseData);
            ResponseDiceThrowSignal.Dispatch(response.ResponseData);
            LocalPlayerService.PlayerMovementStartSignal.Dispatch();
        }

        #endregion

        #region Building Upgrade

        /// <summary>
        /// Only the building index and the gem permission go to the server. The quest-menu flag and
        /// the gem count stay on the client: the lambda captures them and hands them back with the
        /// success signal.
        /// </summary>
        public void RequestBuildingUpgrade(BuildingUpgradeData buildingUpgradeData, bool isFiredFromQuestMenu, int gemsUsed)
        {
            ServerRequestBuildingUpgrade request = GenerateServerRequest<ServerRequestBuildingUpgrade>();
            request.BuildingIndexToUpgrade = buildingUpgradeData.BuildingIndexToUpgrade;
            request.AllowUsingPremium = buildingUpgradeData.UseGemsToUpgrade;

            var buildingUpgradeRequestData = new BuildingUpgradeRequestData()
            {
                BuildingUpgradeData = buildingUpgradeData,
                IsFiredFromQuestMenu = isFiredFromQuestMenu,
                NumberOfGemsUsed = gemsUsed
            };

            SendSessionRequest<ServerRequestBuildingUpgrade, ServerResponseBuildingUpgrade>(ServerEndpointsConsts.BUILD, request, (originalRequest, response) => ProcessUpgradeResponse(originalRequest, response, buildingUpgradeRequestData));
        }

        /// <summary>
        /// On failure no signal is dispatched. ValidateResponse has already raised whatever popup
        /// or report applies.
        /// </summary>
        private void ProcessUpgradeResponse(ServerRequestBuildingUpgrade serverRequestBuildingUpgrade, Response<ServerResponseBuildingUpgrade> response, BuildingUpgradeRequestData buildingUpgradeRequestData)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.BUILD)) return;

            FullStateUpdate(response.ResponseData);
            ResponseBuildingUpgradeSuccessSignal.Dispatch(response.ResponseData, buildingUpgradeRequestData);
        }

        #endregion

        #region Landing Quest Purchase

        /// <summary>
        /// rejectOnLogicalErrors is true, so a non-OK Result rejects the promise instead of
        /// resolving it.
        /// </summary>
        public RSG.IPromise<ServerResponseLandingQuestPurchase> RequestLandingQuestPurchase()
        {
            ServerRequestLandingQuestPurchase serverRequestLandingQuestPurchase = GenerateServerRequest<ServerRequestLandingQuestPurchase>();

            return PromiseSessionRequest<ServerRequestLandingQuestPurchase, ServerResponseLandingQuestPurchase>(serverRequestLandingQuestPurchase, ServerEndpointsConsts.BUY_LANDING_QUEST, true);
        }

        #endregion

        #region Go to another board

        /// <summary>
        /// The travel type, friend FBID and revenge index are copied from the caller's data. The
        /// same data object is passed back with the success signal.
        /// </summary>
        public void RequestGoToBoard(RequestGoToBoardData requestGoToBoardData)
        {
            ServerRequestGoToBoard request = GenerateServerRequest<ServerRequestGoToBoard>();
            request.TravelToType = requestGoToBoardData.TravelToType;
            request.FriendFBID = requestGoToBoardData.FriendFBID;
            request.RevengeIndex = requestGoToBoardData.RevengeIndex;
            SendSessionRequest<ServerRequestGoToBoard, ServerResponseGoToBoard>(ServerEndpointsConsts.GO_TO_OTHER_BOARD, request,
                (serverRequest, serverResponse) =>
                {
                    // Both transport failures and logical failures go to
                    // HandleGoToOtherBoardError.
                    if (!ValidateResponse(serverResponse, ServerEndpointsConsts.GO_TO_OTHER_BOARD, validateServerResponse: true, reloginOnFail: true))
                    {
                        HandleGoToOtherBoardError(serverResponse);
                        return;
                    }

                    FullStateUpdate(serverResponse.ResponseData);
                    ResponseGoToBoardSuccessSignal.Dispatch(requestGoToBoardData, serverResponse.ResponseData);
                });
        }

        /// <summary>
        /// Dispatches the failed signal only when reply data exists, so listeners can read the
        /// server's result. A reply with no data has already gone through HandleCriticalError
        /// inside ValidateResponse.
        /// </summary>
        private void HandleGoToOtherBoardError(Response<ServerResponseGoToBoard> response)
        {
            ServerResponseGoToBoard serverResponseGoToBoard = response.ResponseData;

            if (serverResponseGoToBoard == null)
            {
                return;
            }

            ResponseGoToBoardFailedSignal.Dispatch(serverResponseGoToBoard);
        }

        #endregion

        #region Remote Attack Dice Throw

        /// <summary>
        /// Uses the same one-shot admin dice result as RequestThrowDice, but sends no multiplier.
        /// </summary>
        public void RequestAttackThrowDice()
        {
            var request = GenerateServerRequest<ServerRequestAttackThrowDice>();

            if (AdminModel.NextThrowDiceResult != null)
            {
                request.DebugDiceResult = new List<byte>(AdminModel.NextThrowDiceResult);
                AdminModel.NextThrowDiceResult = null;
            }


            SendSessionRequest<ServerRequestAttackThrowDice, ServerResponseAttackThrowDice>(ServerEndpointsConsts.REMOTE_THROW_DICE, request, ProcessAttackThrowDiceResponse);
        }

        /// <summary>
        /// Mirrors ProcessThrowResponse: state update, then the attack result, then the movement
        /// start.
        /// </summary>
        private void ProcessAttackThrowDiceResponse(ServerRequestAttackThrowDice serverRequestAttackThrowDice, Response<ServerResponseAttackThrowDice> response)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.REMOTE_THROW_DICE, validateServerResponse: true, reloginOnFail: true)) return;

            FullStateUpdate(response.ResponseData);
            ResponseAttackDiceThrowSuccessSignal.Dispatch(response.ResponseData);
            LocalPlayerService.PlayerMovementStartSignal.Dispatch();
        }

        #endregion

        #region Pay Jail Fine

        /// <summary>
        /// The reply type is ServeResponsePayJailFine, as declared.
        /// </summary>
        public void RequestPayJailFine()
        {
            ServerRequestPayJailFine request = GenerateServerRequest<ServerRequestPayJailFine>();
            SendSessionRequest<ServerRequestPayJailFine, ServeResponsePayJailFine>(ServerEndpointsConsts.PAY_JAIL_FINE, request, ResponsePayJailFine);
        }

        /// <summary>
        /// Unlike most handlers, a failure here has its own signal. It is dispatched for any
        /// validation failure, including missing reply data.
        /// </summary>
        private void ResponsePayJailFine(ServerRequestPayJailFine serverRequestPayJailFine,
            Response<ServeResponsePayJailFine> response)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.PAY_JAIL_FINE, validateServerResponse: true, reloginOnFail: true))
            {
                ResponsePayJailFineFailedSignal.Dispatch();
                return;
            }
            FullStateUpdate(response.ResponseData);
            ResponsePayJailFineSuccessSignal.Dispatch(response.ResponseData);
        }

        #endregion

        #region Leaderboard

        public void RequestLeaderboard(LeaderBoardType leaderBoardType)
        {
            ServerRequestLeaderboard request = GenerateServerRequest<ServerRequestLeaderboard>();
            request.LeaderboardType = leaderBoardType;

            SendSessionRequest<ServerRequestLeaderboard, ServerResponseLeaderboard>(ServerEndpointsConsts.LEADERBOARD, request, ResponseLeaderboard);
        }

        /// <summary>
        /// Validates with validateServerResponse true, so a non-OK Result sends nothing to
        /// listeners.
        /// </summary>
        private void ResponseLeaderboard(ServerRequestLeaderboard serverRequestLeaderboard, Response<ServerResponseLeaderboard> response)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.LEADERBOARD, validateServerResponse: true)) return;

            // Replaces a missing list with an empty one, so listeners always receive a non-null
            // list along with the leaderboard type.
            if (response.ResponseData.Leaderboard == null)
            {
                response.ResponseData.Leaderboard = new List<BasePlayer>();
            }

            ResponseLeaderboardSignal.Dispatch(response.ResponseData.Leaderboard, response.ResponseData.LeaderboardType);
        }

        #endregion

        #region Shop

        /// <summary>
        /// purchaseSourceType is not sent to the server. The lambda carries it through to the
        /// purchase signal.
        /// </summary>
        public void RequestPurchaseItem(string itemId, PurchaseItemSourceType purchaseSourceType)
        {
            ServerRequestPurchaseItem request = GenerateServerRequest<ServerRequestPurchaseItem>();
            request.ItemsBundleIdToPurchase = itemId;
            SendSessionRequest<ServerRequestPurchaseItem, ServerResponsePurchaseItem>(ServerEndpointsConsts.PURCHASE_SHOP_ITEM, request,
                (item, response) => ResponsePurchaseItem(item, response, purchaseSourceType));
        }

        private void ResponsePurchaseItem(ServerRequestPurchaseItem serverRequestPurchaseItem,
            Response<ServerResponsePurchaseItem> response, PurchaseItemSourceType purchaseSourceType)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.PURCHASE_SHOP_ITEM)) return;
            // Dispatches the whole Response, not just its data, so listeners can also reach the
            // transport-level fields.
            ResponseItemPurchaseSignal.Dispatch(response, purchaseSourceType);
        }

        #endregion

        #region Piggy Bank MiniGame

        /// <summary>
        /// The mini-game result is sent as PlayerStealPercent.
        /// </summary>
        public void RequestPiggyBankMiniGameResult(float miniGameResultPercent)
        {
            ServerRequestPiggyBankMiniGame request = GenerateServerRequest<ServerRequestPiggyBankMiniGame>();
            request.PlayerStealPercent = miniGameResultPercent;
            SendSessionRequest<ServerRequestPiggyBankMiniGame, ServerResponsePiggyBankMiniGame>(ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT, request, ResponsePiggyBankMiniGameResult);
        }

        private void ResponsePiggyBankMiniGameResult(ServerRequestPiggyBankMiniGame serverRequestPiggyBankMiniGame,
        Response<ServerResponsePiggyBankMiniGame> response)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.PIGGY_BANK_MINIGAME_RESULT)) return;
            // Dispatches the original request together with the reply, so listeners can read the
            // percent that was sent.
            ResponsePiggyBankMiniGameResultSignal.Dispatch(serverRequestPiggyBankMiniGame, response.ResponseData);
        }

        /// <summary>
        /// Calls ServerCommunicator.SendRequest directly and bypasses SendRequest and
        /// SendSessionRequest. There is no connectivity check, no pending count, no op-log stamp,
        /// no RawJson copy and no ResponseReceived event. The request still carries the id, token
        /// and hashes from GenerateServerRequest.
        /// </summary>
        public IPromise<ServerResponseSteal> RequestStealFromKing(byte stealIndex)
        {
            var promise = new Promise<ServerResponseSteal>();
            var request = GenerateServerRequest<ServerRequestSteal>();
            request.StealIndex = stealIndex;

            Action<Response<ServerResponseSteal>> innerCallback =
                response => InternalProcessStealResponse(response, promise);

            ServerCommunicator.SendRequest(ServerEndpointsConsts.CARROT_KING_MINIGAME, request, innerCallback, null);

            return promise;
        }

        private void InternalProcessStealResponse(Response<ServerResponseSteal> response, IPromise<ServerResponseSteal> promise)
        {
            // validateServerResponse keeps its default of true, so a logical error Result fails
            // the promise with a null reason.
            if (ValidateResponse(response, ServerEndpointsConsts.CARROT_KING_MINIGAME, reloginOnFail: true))
            {
                promise.Dispatch(response.ResponseData);
            }
            else
            {
                promise.ReportFail(null);
            }
        }

        #endregion

        #region Police

        /// <summary>
        /// Takes the same direct communicator path as RequestStealFromKing and sends a plain base
        /// request with only the generated session fields.
        /// </summary>
        public IPromise<ServerResponseCollectJailFine> RequestCollectJailFine()
        {
            var promise = new Promise<ServerResponseCollectJailFine>();

            BaseServerRequest request = GenerateServerRequest<BaseServerRequest>();


            Action<Response<ServerResponseCollectJailFine>> innerCallback =
                response => InternalProcessCollectJailFine(response, promise);


            ServerCommunicator.SendRequest(ServerEndpointsConsts.COLLECT_JAIL_FINE, request, innerCallback, null);

            return promise;
        }

        private void InternalProcessCollectJailFine(Response<ServerResponseCollectJailFine> response, Promise<ServerResponseCollectJailFine> promise)
        {
            // Any validation failure, logical errors included, fails the promise with null. Only a
            // fully valid reply is dispatched.
            if (!ValidateResponse(response, ServerEndpointsConsts.COLLECT_JAIL_FINE))
            {
                promise.ReportFail(null);
                return;
            }

            promise.Dispatch(response.ResponseData);
        }

        #endregion

        #region Gatcha

        /// <summary>
        /// Fetches the gatcha state from the server.
        /// </summary>
        public RSG.IPromise<ServerResponseGatchaState> RequestGatchaState()
        {
            ServerRequestGatchaState request = GenerateServerRequest<ServerRequestGatchaState>();
            return PromiseSessionRequest<ServerRequestGatchaState, ServerResponseGatchaState>(request, ServerEndpointsConsts.GET_GATCHA_STATE);
        }

        /// <summary>
        /// Contacts server to complete a gatcha purchase.
        /// </summary>
        public virtual RSG.IPromise<ServerResponseBuyGatcha> RequestBuyGatcha(string buyToken)
        {
            ServerRequestBuyGatcha request = GenerateServerRequest<ServerRequestBuyGatcha>();
            request.BuyToken = buyToken;
            return PromiseSessionRequest<ServerRequestBuyGatcha, ServerResponseBuyGatcha>(request, ServerEndpointsConsts.BUY_GATCHA, true);
        }

        #endregion

        #region Update Settings

        /// <summary>
        /// Also calls the communicator directly, so this request carries no op-log metadata and is
        /// not counted as pending.
        /// </summary>
        public IPromise<ServerResponseUpdateSettings> RequestUpdateSettings(bool pushEnabled)
        {
            var promise = new Promise<ServerResponseUpdateSettings>();
            ServerRequestUpdateSettings request = GenerateServerRequest<ServerRequestUpdateSettings>();
            request.IsPushEnabled = pushEnabled;

            Action<Response<ServerResponseUpdateSettings>> innerCallback =
                response => InternalProcessUpdateSettings(response, promise);

            ServerCommunicator.SendRequest(ServerEndpointsConsts.UPDATE_SETTINGS, request, innerCallback, null);

            return promise;
        }

        private void InternalProcessUpdateSettings(Response<ServerResponseUpdateSettings> response, Promise<ServerResponseUpdateSettings> promise)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.UPDATE_SETTINGS))
            {
                promise.ReportFail(null);
                return;
            }

            promise.Dispatch(response.ResponseData);
        }

        #endregion

        #region Invite Friends

        /// <summary>
        /// Another direct communicator call. The promise fails with null on any validation failure
        /// and otherwise receives the reply data.
        /// </summary>
        public IPromise<ServerResponseInviteAllFriends> RequestInviteAllFriends()
        {
            var promise = new Promise<ServerResponseInviteAllFriends>();
            var request = GenerateServerRequest<ServerRequestInviteAllFriends>();

            Action<Response<ServerResponseInviteAllFriends>> innerCallback =
                (response) => InternalProcessInviteAllFriendsResponse(response, promise);

            ServerCommunicator.SendRequest(ServerEndpointsConsts.INVITE_ALL_FRIENDS, request, innerCallback, null);

            return promise;
        }

        private void InternalProcessInviteAllFriendsResponse(Response<ServerResponseInviteAllFriends> response, IPromise<ServerResponseInviteAllFriends> promise)
        {
            if (!ValidateResponse(response, ServerEndpointsConsts.INVITE_ALL_FRIENDS))
            {
                promise.ReportFail(null);
                return;
            }

            promise.Dispatch(response.ResponseData);
        }

        #endregion
        
        #region Quick Recovery

        /// <summary>
        /// The building index is a short. rejectOnLogicalErrors is false, so a non-OK Result still
        /// resolves, and callers must check the Result.
        /// </summary>
        public RSG.IPromise<ServerResponseStartQuickRecovery> RequestStartQuickRecoveryQuest(short buildingIndexToUpgrade)
        {
            var request = GenerateServerRequest<ServerRequestStartQuickRecovery>();
            request.BuildingIndexToUpgrade = buildingIndexToUpgrade;
            return PromiseSessionRequest<ServerRequestStartQuickRecovery, ServerResponseStartQuickRecovery>(request, ServerEndpointsConsts.START_QUICK_RECOVERY_QUEST);
        }

        #endregion

        #region Themes

        /// <summary>
        /// Resolves even on a logical error Result. Only transport or missing-data failures reject.
        /// </summary>
        public RSG.IPromise<ServerResponseUnlockTheme> RequestUnlockTheme(int themeId)
        {
            var request = GenerateServerRequest<ServerRequestUnlockTheme>();
            request.ThemeId = themeId;
            return PromiseSessionRequest<ServerRequestUnlockTheme, ServerResponseUnlockTheme>(request,
                ServerEndpointsConsts.UNLOCK_THEME);
        }

        public RSG.IPromise<ServerResponseRefreshThemeSelection> RequestRefreshThemeSelection()
        {
            var request = GenerateServerRequest<ServerRequestRefreshThemeSelection>();
            return PromiseSessionRequest<ServerRequestRefreshThemeSelection, ServerResponseRefreshThemeSelection>(request,
                ServerEndpointsConsts.REFRESH_THEME_SELECTION);
        }

        /// <summary>
        /// boardThemeId is sent as SkinId. Any of the three ids may be null and is passed through
        /// unchanged.
        /// </summary>
        public RSG.IPromise<ServerResponseChangeAppearance> RequestChangeAppearance(int? avatarId, int? boardThemeId, int? diceId)
        {
            var request = GenerateServerRequest<ServerRequestChangeAppearance>();
            request.AvatarId = avatarId;
            request.SkinId = boardThemeId;
            request.DiceId = diceId;
            return PromiseSessionRequest<ServerRequestChangeAppearance, ServerResponseChangeAppearance>(request,
                ServerEndpointsConsts.CHANGE_APPEARANCE);
        }

        #endregion
        #region Jail

        /// <summary>
        /// Rejects on a non-OK Result, unlike the theme and appearance calls.
        /// </summary>
        public RSG.IPromise<ServerResponseChooseJailAction> RequestChooseJailAction(JailActionType actionType)
        {
            var request = GenerateServerRequest<ServerRequestChooseJailAction>();
            request.ActionType = actionType;
            return PromiseSessionRequest<ServerRequestChooseJailAction, ServerResponseChooseJailAction>(request, ServerEndpointsConsts.CHOOSE_JAIL_ACTION, true);
        }

        #endregion

        #region Police Refresh Offer

        /// <summary>
        /// ExpectedPrice is sent as given. With rejectOnLogicalErrors false, a logical error still
        /// resolves the promise, so callers must inspect Result to tell a refused purchase from a
        /// successful one.
        /// </summary>
        public RSG.IPromise<ServerResponseBuyPoliceRefreshOffer> BuyPoliceRefreshOffer(int expectedPrice)
        {
            var request = GenerateServerRequest<ServerRequestBuyPoliceRefreshOffer>();
            request.ExpectedPrice = expectedPrice;
            return PromiseSessionRequest<ServerRequestBuyPoliceRefreshOffer, ServerResponseBuyPoliceRefreshOffer>(request, ServerEndpointsConsts.BUY_POLICE_REFRESH_OFFER);
        }

        #endregion

        #region Full Update

        /// <summary>
        /// True while at least one request sent through SendRequest is waiting for its reply.
        /// Direct communicator calls, and requests held back by the no-connection path, are not
        /// counted.
        /// </summary>
        public bool HasRequestsInQueue
        {
            get { return _pendingRequestsCount > 0; }
        }

        /// <summary>
        /// The Then step broadcasts the full-state update before passing the reply on, so later
        /// Then handlers run after the state signal has gone out. A logical error Result still
        /// resolves and is broadcast.
        /// </summary>
        public RSG.IPromise<BaseServerResponse> RequestFullUpdate()
        {
            var request = GenerateServerRequest<BaseServerRequest>();
            return PromiseSessionRequest<BaseServerRequest, BaseServerResponse>(request, ServerEndpointsConsts.GET_FULL_UPDATE)
                .Then(response =>
                {
                    FullStateUpdate(response);
                    return response;
                });
        }

        #endregion

        #region Promotions

        /// <summary>
        /// Logical errors resolve rather than reject, because rejectOnLogicalErrors keeps its
        /// default.
        /// </summary>
        public RSG.IPromise<ServerResponsePromotionalPopups> PromotionalPopupSetup()
        {
            var request = GenerateServerRequest<ServerRequestPromotionalPopups>();
            return PromiseSessionRequest<ServerRequestPromotionalPopups, ServerResponsePromotionalPopups>(request, ServerEndpointsConsts.PROMO_POPUP_SETUP);
        }

        #endregion

        #region Terms Of Use

        /// <summary>
        /// Sends the player's decision together with the terms version it applies to. The reply is
        /// the base response type.
        /// </summary>
        public RSG.IPromise<BaseServerResponse> SendPlayerTermsOfUseDecision(TermsOfUseStatusType status, string termsOfUseVersion)
        {
            var request = GenerateServerRequest<ServerRequestTermsOfUse>();
            request.Status = status;
            request.TermsOfUseVersion = termsOfUseVersion;
            return PromiseSessionRequest<ServerRequestTermsOfUse, BaseServerResponse>(request, ServerEndpointsConsts.SET_TERMS_OF_USE);
        }

        #endregion

        #region Tournaments

        /// <summary>
        /// The tournament id selects which prizes are returned. Logical errors resolve.
        /// </summary>
        public RSG.IPromise<ServerResponseTournamentPrizes> RequestTournamentPrizes(string tournamentId)
        {
            var request = GenerateServerRequest<ServerRequestTournamentPrizes>();
            request.TournamentId = tournamentId;
            return PromiseSessionRequest<ServerRequestTournamentPrizes, ServerResponseTournamentPrizes>(request, ServerEndpointsConsts.GET_TOURNAMENT_PRIZES);
        }

        /// <summary>
        /// Logical errors resolve, so callers must check Result before treating a prize as
        /// collected.
        /// </summary>
        public RSG.IPromise<ServerResponseCollectTournamentPrize> CollectTournamentPrize(string tournamentId)
        {
            var request = GenerateServerRequest<ServerRequestCollectTournamentPrize>();
            request.TournamentId = tournamentId;
            return PromiseSessionRequest<ServerRequestCollectTournamentPrize, ServerResponseCollectTournamentPrize>(request, ServerEndpointsConsts.COLLECT_TOURNAMENT_PRIZE);
        }

        public RSG.IPromise<ServerResponseTournamentLeaderboard> RequestTournamentLeaderboard(string tournamentId)
        {
            var request = GenerateServerRequest<ServerRequestTournamentLeaderboard>();
            request.TournamentId = tournamentId;
            return PromiseSessionRequest<ServerRequestTournamentLeaderboard, ServerResponseTournamentLeaderboard>(request, ServerEndpointsConsts.LEADERBOARD);
        }

        #endregion

        #region Layouts

        /// <summary>
        /// Rejects on a non-OK Result. The expected price is sent as given.
        /// </summary>
        public RSG.IPromise<ServerResponseBuyQuestItems> RequestBuyQuestItems(int expectedPrice)
        {
            var request = GenerateServerRequest<ServerRequestBuyQuestItems>();
            request.ExpectedPrice = expectedPrice;
            return PromiseSessionRequest<ServerRequestBuyQuestItems, ServerResponseBuyQuestItems>(request, ServerEndpointsConsts.BUY_QUEST_ITEMS, true);
        }

        /// <summary>
        /// Sends a bare generated request and rejects on logical errors.
        /// </summary>
        public RSG.IPromise<ServerResponseLayoutTransition> RequestLayoutTransition()
        {
            var request = GenerateServerRequest<ServerRequestLayoutTransition>();
            return PromiseSessionRequest<ServerRequestLayoutTransition, ServerResponseLayoutTransition>(request, ServerEndpointsConsts.LAYOUT_TRANSITION, true);
        }

        /// <summary>
        /// IsHigh is sent as false when it is null, while SelectionIndex and HitPosition keep their
        /// nulls. For example, (type, 2, null, null) sends index 2, no hit position and IsHigh
        /// false.
        /// </summary>
        public RSG.IPromise<ServerResponseLayoutGameOperation> RequestLayoutGameOperation(LayoutGameType gameType, int? selectionIndex, float? hitPosition, bool? isHigh)
        {
            var request = GenerateServerRequest<ServerRequestLayoutGameOperation>();
            request.LayoutGameType = gameType;
            request.SelectionIndex = selectionIndex;
            request.HitPosition = hitPosition;
            request.IsHigh = isHigh ?? false;
            return PromiseSessionRequest<ServerRequestLayoutGameOperation, ServerResponseLayoutGameOperation>(request, ServerEndpointsConsts.LAYOUT_GAME_OPERATION, true);
        }

        #endregion

        #region Landmarks

        /// <summary>
        /// The landmark calls below keep rejectOnLogicalErrors false, so each resolves on any reply
        /// that is transport-valid and has data.
        /// </summary>
        public RSG.IPromise<ServerResponseBuyLandmark> BuyLandmark(int landmarkId)
        {
            var request = GenerateServerRequest<ServerRequestBuyLandmark>();
            request.LandmarkId = landmarkId;
            return PromiseSessionRequest<ServerRequestBuyLandmark, ServerResponseBuyLandmark>(request, ServerEndpointsConsts.BUY_LANDMARK);
        }

        /// <summary>
        /// Sends the landmark id together with the target building index.
        /// </summary>
        public RSG.IPromise<ServerResponsePlaceLandmark> PlaceLandmark(int landmarkId, byte buildingIndex)
        {
            var request = GenerateServerRequest<ServerRequestPlaceLandmark>();
            request.LandmarkId = landmarkId;
            request.BuildingIndex = buildingIndex;
            return PromiseSessionRequest<ServerRequestPlaceLandmark, ServerResponsePlaceLandmark>(request, ServerEndpointsConsts.PLACE_LANDMARK);
        }

        /// <summary>
        /// Uses the same pair of fields as PlaceLandmark.
        /// </summary>
        public RSG.IPromise<ServerResponseRemoveLandmark> RemoveLandmark(int landmarkId, byte buildingIndex)
        {
            var request = GenerateServerRequest<ServerRequestRemoveLandmark>();
            request.LandmarkId = landmarkId;
            request.BuildingIndex = buildingIndex;
            return PromiseSessionRequest<ServerRequestRemoveLandmark, ServerResponseRemoveLandmark>(request, ServerEndpointsConsts.REMOVE_LANDMARK);
        }

        public RSG.IPromise<ServerResponseAutoPlaceLandmarks> AutoPlaceLandmarks()
        {
            var request = GenerateServerRequest<ServerRequestAutoPlaceLandmarks>();
            return PromiseSessionRequest<ServerRequestAutoPlaceLandmarks, ServerResponseAutoPlaceLandmarks>(request, ServerEndpointsConsts.AUTO_PLACE_LANDMARKS);
        }

        /// <summary>
        /// The id is sent as LandmarkIdToCollectFrom.
        /// </summary>
        public RSG.IPromise<ServerResponseCollectLandmarkReward> CollectLandmarkReward(int landmarkId)
        {
            var request = GenerateServerRequest<ServerRequestCollectLandmarkReward>();
            request.LandmarkIdToCollectFrom = landmarkId;
            return PromiseSessionRequest<ServerRequestCollectLandmarkReward, ServerResponseCollectLandmarkReward>(request, ServerEndpointsConsts.COLLECT_LANDMARK_REWARD);
        }

        #endregion

        #region Perks

        /// <summary>
        /// The buy token is sent as given, and a non-OK Result rejects.
        /// </summary>
        public RSG.IPromise<ServerResponseSelectUpgradePerk> SelectUpgradePerk(string buyToken)
        {
            var request = GenerateServerRequest<ServerRequestSelectUpgradePerk>();
            request.BuyToken = buyToken;
            return PromiseSessionRequest<ServerRequestSelectUpgradePerk, ServerResponseSelectUpgradePerk>(request, ServerEndpointsConsts.SELECT_PERK, true);
        }

        #endregion

        #region Party

        /// <summary>
        /// Rejects on logical errors. The endpoint constant is used as named.
        /// </summary>
        public RSG.IPromise<ServerResponseStartParty> StartParty()
        {
            var request = GenerateServerRequest<ServerRequestStartParty>();
            return PromiseSessionRequest<ServerRequestStartParty, ServerResponseStartParty>(request, ServerEndpointsConsts.STARY_PARTY, true);
        }

        #endregion

        #region Bunnies Resources

        /// <summary>
        /// Sends only when the population service holds a non-zero claimed amount, using the
        /// service's current resource type. With nothing claimed, no request goes out.
        /// </summary>
        public void StartResourceClaimedSyncCoroutine()
        {
            IPopulationService populationService = InjectionBinder.GetInstance<IPopulationService>();
            if (populationService.ResourcesClaimed.IsZero)
            {
                return;
            }

            CollectBunniesResources(populationService.ResourcesClaimed, populationService.CurrentResourcesType);
        }

        /// <summary>
        /// The population service is resolved once and used both when sending and in the reply
        /// lambda.
        /// </summary>
        public void CollectBunniesResources(BKResource resourcesCollected, CollectBunniesResourcesType resourcesType)
        {
            IPopulationService populationService = InjectionBinder.GetInstance<IPopulationService>();
            var request = GenerateServerRequest<BaseServerResourceRequest>();
            request.ResourcesToCollect = resourcesCollected;
            request.CollectBunniesResourcesType = resourcesType;
            // Resets the claimed total before the request goes out. Claims made while it is in
            // flight then start from zero and are not included in the next sync a second time.
            populationService.ResetResourcesClaimed();

            SendSessionRequest<BaseServerResourceRequest, BaseServerPlayerResourceResponse>(ServerEndpointsConsts.COLLECT_BUNNIES_RESOURCES, request,
                (originalRequest, response) =>
                {
                    if (!ValidateResponse(response, ServerEndpointsConsts.COLLECT_BUNNIES_RESOURCES)) return;

                    // On success the population service is notified first, then the state update
                    // is broadcast. On failure nothing here restores the amount that was cleared
                    // at send time.
                    populationService.NotifyResourcesClaimedSuccesfully();
                    FullStateUpdate(response.ResponseData);
                });
        }

        #endregion

        #region Friends

        /// <summary>
        /// Every friends call in this region sets rejectOnLogicalErrors to true, so a non-OK Result
        /// rejects rather than resolves.
        /// </summary>
        public RSG.IPromise<ServerResponseListFriendshipInvites> RequestFriendshipInvites()
        {
            var request = GenerateServerRequest<ServerRequestListFriendshipInvites>();
            return PromiseSessionRequest<ServerRequestListFriendshipInvites, ServerResponseListFriendshipInvites>(request, ServerEndpointsConsts.LIST_FRIENDSHIP_INVITES, true);
        }

        public RSG.IPromise<ServerResponseListFriends> RequestListFriends()
        {
            var request = GenerateServerRequest<ServerRequestListFriends>();
            return PromiseSessionRequest<ServerRequestListFriends, ServerResponseListFriends>(request, ServerEndpointsConsts.LIST_FRIENDS, true);
        }

        public RSG.IPromise<ServerResponseApproveFriendRequest> ApproveFriendRequest(string playerId)
        {
            var request = GenerateServerRequest<ServerRequestApproveFriendRequest>();
            // Each friend action sends the public player id in a field named for that action.
            request.PlayerPublicIdToApprove = playerId;
            return PromiseSessionRequest<ServerRequestApproveFriendRequest, ServerResponseApproveFriendRequest>(request, ServerEndpointsConsts.APPROVE_FRIEND_REQUEST, true);
        }

        public RSG.IPromise<ServerResponseIgnoreFriendRequest> IgnoreFriendRequest(string playerId)
        {
            var request = GenerateServerRequest<ServerRequestIgnoreFriendRequest>();
            request.PlayerPublicIdToIgnore = playerId;
            return PromiseSessionRequest<ServerRequestIgnoreFriendRequest, ServerResponseIgnoreFriendRequest>(request, ServerEndpointsConsts.IGNORE_FRIEND_REQUEST, true);
        }

        public RSG.IPromise<ServerResponseBlockPlayer> RequestBlockFriend(string playerId)
        {
            var request = GenerateServerRequest<ServerRequestBlockPlayer>();
            request.PlayerPublicIdToBlock = playerId;
            return PromiseSessionRequest<ServerRequestBlockPlayer, ServerResponseBlockPlayer>(request, ServerEndpointsConsts.BLOCK_PLAYER, true);
        }

        public RSG.IPromise<ServerResponseAddFriend> RequestAddFriend(string playerId)
        {
            var request = GenerateServerRequest<ServerRequestInvitePlayer>();
            request.PlayerPublicIdToInvite = playerId;
            return PromiseSessionRequest<ServerRequestInvitePlayer, ServerResponseAddFriend>(request, ServerEndpointsConsts.INVITE_PLAYER, true);
        }

        /// <summary>
        /// The friend code is sent as given for the server to look up.
        /// </summary>
        public RSG.IPromise<ServerResponseSearchFriend> RequestSearchFriend(string friendCode)
        {
            var request = GenerateServerRequest<ServerRequestSearchFriend>();
            request.FriendCode = friendCode;
            return PromiseSessionRequest<ServerRequestSearchFriend, ServerResponseSearchFriend>(request, ServerEndpointsConsts.SEARCH_FRIEND, true);
        }

        /// <summary>
        /// The prize id is sent as given, and a non-OK Result rejects.
        /// </summary>
        public RSG.IPromise<ServerResponseClaimFriendPrize> RequestClaimFriendPrize(string prizeId)
        {
            var request = GenerateServerRequest<ServerRequestClaimFriendPrize>();
            request.PrizeId = prizeId;
            return PromiseSessionRequest<ServerRequestClaimFriendPrize, ServerResponseClaimFriendPrize>(request, ServerEndpointsConsts.CLAIM_FRIEND_PRIZE, true);
        }

        #endregion

        #region Missions

        public RSG.IPromise<ServerResponseMissionsLogin> MissionsLogin()
        {
            // Logical errors resolve, so callers check Result themselves.
            var request = GenerateServerRequest<ServerRequestMissionsLogin>();
            return PromiseSessionRequest<ServerRequestMissionsLogin, ServerResponseMissionsLogin>(request, ServerEndpointsConsts.MISSIONS_LOGIN);
        }

        public RSG.IPromise<ServerResponseSpinMissionWheel> RequestSpinMissionWheel()
        {
            var request = GenerateServerRequest<ServerRequestSpinMissionWheel>();
            // The admin spin slot, which may be null, is copied and then cleared, so a debug
            // result applies to one spin only.
            request.DebugSpinSlotIndex = AdminModel.NextMissionQuestSpinResult;
            AdminModel.NextMissionQuestSpinResult = null;
            return PromiseSessionRequest<ServerRequestSpinMissionWheel, ServerResponseSpinMissionWheel>(request, ServerEndpointsConsts.SPIN_MISSION_WHEEL);
        }

        public void MissionsEndedAcknowlege()
        {
            var request = GenerateServerRequest<BaseServerRequest>();
            // Only validation runs on the reply, and its bool result is discarded. Popups,
            // reconnects and reports from ValidateResponse still take place.
            SendSessionRequest<BaseServerRequest, BaseServerResponse>(ServerEndpointsConsts.MISSION_END_ACKNOWLEDGE, request,
                (originalRequest, response) => ValidateResponse(response, ServerEndpointsConsts.MISSION_END_ACKNOWLEDGE));
        }

        #endregion

        #region Stickers

        public RSG.IPromise<ServerResponseCollectiblesLogin> StickerBookLogin()
        {
            // Logical errors resolve instead of reject.
            var request = GenerateServerRequest<ServerRequestCollectiblesLogin>();
            return PromiseSessionRequest<ServerRequestCollectiblesLogin, ServerResponseCollectiblesLogin>(request, ServerEndpointsConsts.STICKER_BOOK_LOGIN);
        }

        public RSG.IPromise<ServerResponseCollectiblesClaimPrize> StickerBookClaimPrize(string albumId, string setId)
        {
            var request = GenerateServerRequest<ServerRequestCollectiblesClaimPrize>();
            request.AlbumIdToCollect = albumId;
            request.SetIdToCollect = setId;
            return PromiseSessionRequest<ServerRequestCollectiblesClaimPrize, ServerResponseCollectiblesClaimPrize>(request, ServerEndpointsConsts.STICKER_BOOK_COLLECT_PRIZE);
        }

        /// <summary>
        /// Uses the same endpoint and request type as StickerBookClaimPrize, but fills StickerId
        /// and Type instead of the album and set ids.
        /// </summary>
        public RSG.IPromise<ServerResponseCollectiblesClaimPrize> StickerBookClaimMiniGamePrize(string stickerId, GiftingValuablesType giftType)
        {
            var request = GenerateServerRequest<ServerRequestCollectiblesClaimPrize>();
            request.StickerId = stickerId;
            request.Type = giftType;
            return PromiseSessionRequest<ServerRequestCollectiblesClaimPrize, ServerResponseCollectiblesClaimPrize>(request, ServerEndpointsConsts.STICKER_BOOK_COLLECT_PRIZE);
        }

        /// <summary>
        /// The dictionary is sent as given, keyed by sticker id.
        /// </summary>
        public RSG.IPromise<ServerResponseCollectiblesExchange> StickerBookExchangeStickers(string albumId, Dictionary<string, int> stickerIds)
        {
            var request = GenerateServerRequest<ServerRequestCollectiblesExchange>();
            request.AlbumId = albumId;
            request.StickerIdsToExchange = stickerIds;
            return PromiseSessionRequest<ServerRequestCollectiblesExchange, ServerResponseCollectiblesExchange>(request, ServerEndpointsConsts.STICKER_BOOK_EXCHANGE);
        }

        #endregion

        #region Admin

        /// <summary>
        /// The player-state fields are built from the resources and the optional mission energy. A
        /// non-OK Result rejects.
        /// </summary>
        public RSG.IPromise<BaseServerResponse> SetPlayerResources(PlayerResourcesFieldModel resources, int? missionEnergy)
        {
            var request = GenerateServerRequest<ServerRequestChangePlayerState>();
            request.ChangeablePlayerFields = ChangeablePlayerFields.CreatePlayerFieldsWithResources(resources, missionEnergy);
            return PromiseSessionRequest<ServerRequestChangePlayerState, BaseServerResponse>(request, ServerEndpointsConsts.AUTOMATION_SET_PLAYER_STATE, true);
        }

        #endregion

        #region Send Request No Session

        /// <summary>
        /// Every request that returns through here, session or not, goes through the connectivity
        /// gate, the pending count, the RawJson copy and the ResponseReceived event.
        /// </summary>
        private void SendRequest<TRequest, TResponse>(
            string endPoint,
            TRequest request,
            Action<TRequest, Response<TResponse>> callback = null,
            RequestParameters requestParameters = null,
            params string[] urlParameters) where TRequest : class where TResponse : BaseServerResponse
        {
            //Don't send any requests if we don't have any internet connection
            if (!ConnectivityService.IsInternetReachable)
            {
                // The retry callback re-enters SendRequest with the same arguments. Connectivity
                // is therefore checked again, and the request object already built, with the token
                // it held when generated, is resent.
                ConnectivityService.ShowNoConnection(showRetryButton: false, () => SendRequest(endPoint, request, callback, requestParameters, urlParameters));
                return;
            }

            Action<Response<TResponse>> onRequestResponse = response =>
            {
                // Decremented first, so HasRequestsInQueue already reflects this reply when the
                // callbacks below run.
                _pendingRequestsCount--;
                // RawJson is filled only when the response, its data and the transport response
                // all exist.
                if (response != null && response.ResponseData != null && response.ServerResponse != null)
                {
                    response.ResponseData.RawJson = response.ServerResponse.ResponseData;
                }
                // The per-request callback runs before the global ResponseReceived event.
                callback.SafeInvoke(request, response);
                ResponseReceived.SafeInvoke(response.ResponseData);
            };
            // Counted only once the request is actually handed to the communicator, never while
            // waiting on the no-connection popup.
            _pendingRequestsCount++;
            ServerCommunicator.SendRequest(endPoint, request, onRequestResponse, requestParameters, urlParameters);
        }

        private void SendSessionRequest<TRequest, TResponse>(
            string endPoint,
            TRequest request,
            Action<TRequest, Response<TResponse>> callback = null,
            RequestParameters requestParameters = null,
            params string[] urlParameters) where TRequest : BaseServerRequest where TResponse : BaseServerResponse
        {
            // Overwrites any LastReceivedOpLog already on the request with the metadata last set
            // through SetNextRequestOpLogMetadata.
            request.LastReceivedOpLog = _nextRequestRemotePlayerOplogMetadata;
            SendRequest(endPoint, request, callback, requestParameters, urlParameters);
        }

        #endregion

        #region Validation 

        /// <summary>
        /// Returns true only when transport and data are present, the transport status is Ok and,
        /// if validateServerResponse is set, the Result is OK or LoginValidationError. Side effects
        /// happen along the way. For example, Ok transport with a non-OK Result returns true when
        /// validateServerResponse is false. That is how login and the non-rejecting promise calls
        /// let logical results through.
        /// </summary>
        protected bool ValidateResponse<T>(Response<T> response, string endpoint, bool validateServerResponse = true, bool reloginOnFail = false)
        where T : BaseServerResponse
        {
            // Missing transport or data is always critical. This is the only early exit that skips
            // the connectivity bookkeeping below.
            if (response.ServerResponse == null || response.ResponseData == null)
            {
                HandleCriticalError(endpoint, response);
                return false;
            }

            // A timeout is reported as critical but does not return here. It falls through to the
            // status check below, which returns false.
            if (response.ServerResponse.ResponseStatus == ResponseStatusType.Timeout)
            {
                HandleCriticalError(endpoint, response, isTimeOut: true);
            }
            else
            {
                // Any non-timeout reply resets the connection retry count to zero.
                ConnectivityService.ConnectionRetryCount = 0;
            }

            // Runs for every reply that has both transport and data, including timeouts and
            // failures.
            ConnectivityService.SuccessfulConnectionResponse();

            // A failed transport status also raises the critical-error path and then returns false
            // at the next check.
            if (response.ServerResponse.ResponseStatus == ResponseStatusType.Fail)
            {
                HandleCriticalError(endpoint, response);
            }

            // Every status other than Ok returns false, including Timeout and Fail after their
            // error handling above.
            if (response.ServerResponse.ResponseStatus != ResponseStatusType.Ok)
            {
                return false;
            }


            // An expired session goes through HandleCriticalError, which dispatches
            // ReconnectSignal. Execution continues, so the method can still return true when
            // validateServerResponse is false.
            if (response.ResponseData.Result == ServerResponseStatusType.SessionExpired)
            {
                HandleCriticalError(endpoint, response);
            }

            // LoginValidationError counts as a non-error here, so it passes even with
            // validateServerResponse set.
            bool isErrorStatus = response.ResponseData.Result != ServerResponseStatusType.OK &&
                                 response.ResponseData.Result != ServerResponseStatusType.LoginValidationError;
            // Logical errors are reported to analytics and rejected only when the caller asked for
            // server-result validation.
            if (validateServerResponse && isErrorStatus)
            {
                ReportAnalyticsError(endpoint, response);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every reply passed in must derive from MockBaseStateResponse. Listeners of
        /// FullStateUpdateSignal apply it.
        /// </summary>
        private void FullStateUpdate(MockBaseStateResponse response)
        {
            FullStateUpdateSignal.Dispatch(response);
        }

        /// <summary>
        /// Fills the id, session token and current deployment platform before anything else. The
        /// caller sets its request-specific fields only after this returns.
        /// </summary>
        protected T GenerateServerRequest<T>() where T : BaseServerRequest, new()
        {
            var request = new T
            {
                Id = _userId,
                SessionToken = _sessionToken,
                Platform = TargetPlatformHelper.CurrentDeploymentPlatform.ToServerPlatformType()
            };

            // Fills the request's hash fields before the request is returned to the caller.
            MockRequestHasher.FillHashes(request);

            return request;
        }

        /// <summary>
        /// Reports to analytics first. An expired session then triggers a reconnect instead of a
        /// popup, and every other case shows a critical something-wrong popup through
        /// ResponseValidationFailedSignal together with a retry flag.
        /// </summary>
        private void HandleCriticalError<T>(string endpoint, Response<T> response, bool isTimeOut = false)
            where T : BaseServerResponse
        {
            ReportAnalyticsError(endpoint, response);

            // The null-conditional chain copes with a missing response or missing data, and gives
            // null in that case.
            var responseError = response?.ResponseData?.Result;

            // A reconnect replaces the error popup entirely for expired sessions.
            if (responseError.HasValue && responseError == ServerResponseStatusType.SessionExpired)
            {
                ReconnectSignal.Dispatch();
                return;
            }

            // Retry is offered unless the failure was a timeout while the internet is unreachable.
            // For example, a timeout with no connection gives false, a timeout with a connection
            // gives true, and a non-timeout failure always gives true.
            bool shouldRetry = (isTimeOut == false || ConnectivityService.IsInternetReachable);

            // The popup's error code comes from ErrorCodeUtils for this endpoint and reply.
            var popupData = new ShowPopupData(PopupType.SomethingWrong, ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response), PopupPriorityType.Critical);
            ResponseValidationFailedSignal.Dispatch(popupData, shouldRetry);
        }

        #endregion

        #region IAP
        /// <summary>
        /// The package id is sent as InAppItemToPurchase. Logical errors resolve, but a reply
        /// without a transaction id is turned into a rejection below.
        /// </summary>
        public RSG.IPromise<ServerResponseStartTransaction> RequestStartIAPTransaction(string jellyPackageID)
        {
            var request = GenerateServerRequest<ServerRequestStartTransaction>();
            request.InAppItemToPurchase = jellyPackageID;

            return PromiseSessionRequest<ServerRequestStartTransaction, ServerResponseStartTransaction>(request, ServerEndpointsConsts.IAP_START_TRANSACTION)
                .Then(startTransactionResponse =>
                {
                    if (string.IsNullOrEmpty(startTransactionResponse.TransactionId))
                    {
                        // Throwing inside an RSG Then rejects the returned promise, so callers
                        // never receive a start response without a transaction id.
                        throw new MissingFieldException("Start IAP transaction response missing transaction ID");
                    }

                    return startTransactionResponse;
                });
        }

        /// <summary>
        /// The receipt data, signature and transaction id are sent together for validation. A
        /// logical error Result resolves, so callers must check Result.
        /// </summary>
        public RSG.IPromise<ServerResponseValidate> RequestValidateIAPTransaction(string receiptData, string transactionId, string receiptSignature)
        {
            var request = GenerateServerRequest<ServerRequestValidate>();
            request.ReceiptSignature = receiptSignature;
            request.ReceiptData = receiptData;
            request.TransactionId = transactionId;
            return PromiseSessionRequest<ServerRequestValidate, ServerResponseValidate>(request, ServerEndpointsConsts.IAP_VALIDATE);
        }

        /// <summary>
        /// Sends only the transaction id, and logical errors resolve.
        /// </summary>
        public RSG.IPromise<ServerResponseCancelTransaction> RequestCancelIAPTransaction(string transactionId)
        {
            var request = GenerateServerRequest<ServerRequestCancelTransaction>();
            request.TransactionId = transactionId;
            return PromiseSessionRequest<ServerRequestCancelTransaction, ServerResponseCancelTransaction>(request, ServerEndpointsConsts.IAP_CANCEL_TRANSACTION);
        }

        #endregion

        #region Promise session request
        /// <summary>
        /// Wraps a session request in an RSG promise. rejectOnLogicalErrors becomes
        /// validateServerResponse, so by default a non-OK Result still resolves and only transport
        /// or missing-data failures reject.
        /// </summary>
        private RSG.IPromise<TRes> PromiseSessionRequest<TReq, TRes>(TReq request, string endpoint, bool rejectOnLogicalErrors = false)
            where TReq : BaseServerRequest
            where TRes : BaseServerResponse
        {
            // The RSG resolver runs immediately, so the request is sent when this method is
            // called, not when a handler is attached.
            return new RSG.Promise<TRes>((resolve, reject) =>
            {
                SendSessionRequest<TReq, TRes>(endpoint, request, (req, res) =>
                {
                    if (!ValidateResponse(res, endpoint, validateServerResponse: rejectOnLogicalErrors))
                    {
                        // The rejection message includes the transport error message, which is
                        // null when there is no transport response.
                        string errorMessage = res.ServerResponse != null ? res.ServerResponse.ErrorMessage : null;
                        reject(new Exception("Response validation failed with error:" + errorMessage));
                    }
                    else
                    {
                        resolve(res.ResponseData);
                    }
                });
            });
        }
        #endregion


        /// <summary>
        /// Reports only replies whose transport status is Ok or Fail. Missing transport and other
        /// statuses, such as Timeout, are skipped.
        /// </summary>
        private void ReportAnalyticsError<T>(string endpoint, Response<T> response) where T : BaseServerResponse
        {
            if (response.ServerResponse == null)
            {
                return;
            }

            if (response.ServerResponse.ResponseStatus != ResponseStatusType.Ok &&
                response.ServerResponse.ResponseStatus != ResponseStatusType.Fail)
            {
                return;
            }

            // The endpoint string is looked up in ClientEndpointCodes.Map to get the server action
            // recorded with the error.
            ServerActionType action = ClientEndpointCodes.Map[endpoint];
            int serverResponseErrorCode = ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);

            // The event combines the transport error message, the code from ErrorCodeUtils and the
            // mapped action.
            var analyticsErrorEvent = new BKAnalyticsEventServerError(response.ServerResponse.ErrorMessage, serverResponseErrorCode, action);
            ReportAnalyticsErrorSignal.Dispatch(analyticsErrorEvent);
        }

        /// <summary>
        /// Builds the exception used to fail the login promise.
        /// </summary>
        private GameServerCommunicationException GetServerException(string endpoint, Response<ServerResponseLogin> response)
        {
            int errorCode = ErrorCodeUtils.GetServerResponseErrorCode(endpoint, response);

            string errorMessage = null;

            // The message stays null when there is no response or no transport response. The error
            // code is always taken from ErrorCodeUtils.
            if (response != null && response.ServerResponse != null)
            {
                errorMessage = response.ServerResponse.ErrorMessage;
            }

            var exception = new GameServerCommunicationException(errorMessage)
            {
                ErrorCode = errorCode,
            };

            return exception;
        }
    }
}
