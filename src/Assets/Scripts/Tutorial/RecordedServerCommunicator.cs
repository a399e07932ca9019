/*
 * Replays tutorial server replies from a recorded asset instead of contacting a server. The asset
 * holds a first login reply, a first friend-request reply and an ordered array of further
 * recordings. SendRequest takes them in that order, checks later requests against the recorded
 * endpoint, and deserializes the recorded JSON into the requested type. It then lets a custom
 * handler, chosen by the recording's handler id, patch the result with data from the real login or
 * the tutorial model, sends a tutorial analytics event and calls the callback before returning. In
 * the constructor the login handler is chosen: either a relogin handler built from cached tutorial
 * state, or a handler that patches the recorded login. Both use the id "Login".
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.Steal;
using BoardKings.Tutorial;
using BoardKings.StickerSystem.Communication;
using MideRel.Extensions;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Path.Data;
using UnityEngine;
using MideRel.Logs;
using MideRel.Utils;

namespace BoardKings.Game.ServerMock {
    public class RecordedServerCommunicator : IServerCommunicator, IRecordedSequence {
        public const string RESPONSE_RECORDING_PATH = "Recordings/Tutorial/Tutorial";
        /// <summary>
        /// Keyed by HandlerId. When ids repeat, the first handler added stays and later ones are
        /// ignored.
        /// </summary>
        private Dictionary<string, IRecordedResponseCustomHandler> _handlerMap = new Dictionary<string, IRecordedResponseCustomHandler>();
        private ResponseRecordingScriptable _responseRecording;

        /// <summary>
        /// Together these flags make the first call return FirstLogin and the second return
        /// FirstFriendRequest, whatever endpoint was asked for.
        /// </summary>
        private bool wasFetchedFirstLogin = false;
        private bool wasFetchedFirstListFriendShipInvites = false;
        private IJellyLogger _logger;
        private TutorialAnalyticsEventHandler _analyticsEventHandler;

        public RecordedServerCommunicator(IJellyLogger logger, TutorialAnalyticsEventHandler analyticsEventHandler,
            ITutorialModel tutorialModel,
            IKingStealModel kingStealModel,
            BoardKings.Game.Communication.ServerResponseLogin realLogin) {
            _logger = logger;
            _analyticsEventHandler = analyticsEventHandler;
            // The recording asset is loaded once here, and every reply SendRequest gives comes
            // from it.
            _responseRecording = Resources.Load<ResponseRecordingScriptable>(RESPONSE_RECORDING_PATH);
            _logger = logger;

            // The login handler is chosen before the other handlers are added.
            ResolveWhichLoginHandlerToApply(tutorialModel, realLogin);
            AddCustomHandler(new RecordedSetAppearanceCustomHandler());
            AddCustomHandler(new RecordedTravelCustomHandler(tutorialModel));
            AddCustomHandler(new RecordedTravelBackCustomHandler(realLogin));
            AddCustomHandler(new RecordedPayJailFineCustomHandler(realLogin));
            AddCustomHandler(new RecordedTownHallCustomHandler(realLogin));
            AddCustomHandler(new RecordedStealCustomHandler(kingStealModel, tutorialModel));
        }

        private void ResolveWhichLoginHandlerToApply(ITutorialModel tutorialModel,
            BoardKings.Game.Communication.ServerResponseLogin realLogin) {
            IRecordedResponseCustomHandler cachedStateHandler = null;
            // Recovery is only tried when the saved tutorial state holds a non-empty
            // RecordedState.
            bool canRecoverPreviousState = tutorialModel.TutorialState != null &&
                                           !tutorialModel.TutorialState.RecordedState.IsNullOrEmpty();
            if (canRecoverPreviousState) {
                var recorededTutorialCachedState = tutorialModel.GetPreRecordedState();
                if (recorededTutorialCachedState != null) {
                    // Runs whenever the relogin reply is served, putting the recorded tutorial
                    // players back into the tutorial model.
                    Action onReloginAction = () => { tutorialModel.ApplyRandomTutorialPlayers(recorededTutorialCachedState.PlayersInTutorial); };
                    cachedStateHandler = new RecordedReloginCustomHandler(
                        realLogin.Player.SessionToken,
                        realLogin.Key,
                        recorededTutorialCachedState, onReloginAction);
                }
                else {
                    // When the cached login cannot be rebuilt, the tutorial state is reset from
                    // the real login. The handler stays null, so the normal login handler is used
                    // below.
                    _logger.Log("Could not recreate ServerResponseLogin from saved state", LogLevelType.Error);
                    tutorialModel.InitializeTutorialState(realLogin, true);
                }
            }

            if (cachedStateHandler == null) {
                cachedStateHandler = new RecordedLoginCustomHandler(realLogin, tutorialModel);
            }

            AddCustomHandler(cachedStateHandler);
        }

        /// <summary>
        /// Position in Recordings for the next request. It is advanced only after an endpoint
        /// match, and outside code can set it.
        /// </summary>
        public int CurrentRecordingIndex { get; set; }

        public event Action<MideRel.ServerComms.GameServerComms.ServerResponse> OnError;
        public event Action<MideRel.ServerComms.GameServerComms.ServerResponse> OnReceivedResponse;
        public event Action<MideRel.ServerComms.GameServerComms.ServerResponse> OnRetry;
        public event Action<ServerRequestEventArgs> OnSendRequest;


        /// <summary>
        /// Always returns 0. On any failure (no recording, bad JSON, unknown or failing handler) an
        /// error is logged and the callback is never called. When everything succeeds the callback
        /// runs synchronously inside this call.
        /// </summary>
        public int SendRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<MideRel.ServerComms.GameServerComms.Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters) where TRequest : class where TResponse : class {
            var validationResult = TryGetRecording(endPoint);
            if (validationResult == null) {
                _logger.Log("No Recording", LogLevelType.Error);
                return 0;
            }

            var responseJson = validationResult.Response;
            TResponse response = JsonUtil.Deserialize<TResponse>(responseJson);

            if (response == null) {
                _logger.Log("Failed to deserialize", LogLevelType.Error);
                return 0;
            }
            // A handler may return a different object. If the result is null or not a TResponse,
            // the `as` cast gives null and the request fails.
            if (!string.IsNullOrEmpty(validationResult.CustomHandlerId)) {
                if (!_handlerMap.ContainsKey(validationResult.CustomHandlerId)) {
                    _logger.Log("No custom handler {0}", LogLevelType.Error, validationResult.CustomHandlerId);
                    return 0;
                }
                response = _handlerMap[validationResult.CustomHandlerId]
                    .HandleResponseObject(request, response) as TResponse;

                if (response == null) {
                    _logger.Log("Failed to handle {0} response using custom handler {1}", LogLevelType.Error, endPoint,
                        validationResult.CustomHandlerId);
                    return 0;
                }
            }

            // The analytics event is sent only after deserialization and any handler have
            // succeeded.
            if (!validationResult.TutorialActionType.IsNullOrEmpty()) {
                _analyticsEventHandler.SendTutorialEvent(validationResult.TutorialActionType);
            }

            // The raw reply wraps the recorded JSON, status and error, not the patched object.
            // Only the parsed Response carries the handler's changes.
            var serverResponse =
                new MideRel.ServerComms.GameServerComms.ServerResponse(0, validationResult.Status,
                    responseJson, validationResult.Error, 0);
            var serverResponseParsed = new MideRel.ServerComms.GameServerComms.Response<TResponse>(serverResponse, response);
         
            callback?.Invoke(serverResponseParsed);
            
            return 0;
        }

        /// <summary>
        /// Duplicate ids are ignored rather than thrown, so the first registration for an id is the
        /// one used.
        /// </summary>
        private void AddCustomHandler(IRecordedResponseCustomHandler customHandler) {
            if (_handlerMap.ContainsKey(customHandler.HandlerId)) {
                return;
            }

            _handlerMap.Add(customHandler.HandlerId, customHandler);
        }

        /// <summary>
        /// After the first two calls, the endpoint must be in ClientEndpointCodes.Map, and its code
        /// must equal the next recording's EndPoint. On a mismatch or when recordings run out, null
        /// is returned and the index is not moved, so the same recording waits for the correct
        /// request.
        /// </summary>
        private ResponseRecording TryGetRecording(string endPoint) {
            if (!wasFetchedFirstLogin) {
                wasFetchedFirstLogin = true;
                return _responseRecording.FirstLogin;
            }

            if (!wasFetchedFirstListFriendShipInvites) {
                wasFetchedFirstListFriendShipInvites = true;
                return _responseRecording.FirstFriendRequest;
            }

            if (CurrentRecordingIndex >= _responseRecording.Recordings.Length) {
                _logger.Log("End or recorded responses", LogLevelType.Error);
                return null;
            }

            var responseRecording = _responseRecording.Recordings[CurrentRecordingIndex];

            if (!ClientEndpointCodes.Map.ContainsKey(endPoint)) {
                _logger.Log("Such endpoint {0} does not have a server action mapped", LogLevelType.Error, endPoint);
                return null;
            }

            if (ClientEndpointCodes.Map[endPoint] != responseRecording.EndPoint) {
                _logger.Log("Wrong endpoint {0}, expecting {1}", LogLevelType.Error, endPoint,
                    responseRecording.EndPoint);
                return null;
            }

            CurrentRecordingIndex++;
            return responseRecording;
        }

        /// <summary>
        /// Request parameters and settings are not used here: the getters return null and the
        /// setters discard values.
        /// </summary>
        public RequestParameters DefaultRequestParameters {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Raise, Register, Unregister and Reset do nothing. Replies reach callers only through the
        /// callback passed to SendRequest.
        /// </summary>
        public void Raise<TResponse>(MideRel.ServerComms.GameServerComms.Response<TResponse> response) {
        }

        public CommunicatorSettings Settings {
            get { return null; }
            set { }
        }

        public void Register<TResponse>(Action<MideRel.ServerComms.GameServerComms.Response<TResponse>> listenerMethod) {
        }

        public void Reset() {
        }

        public void Unregister<TResponse>(Action<MideRel.ServerComms.GameServerComms.Response<TResponse>> listenerMethod) {
        }

        /// <summary>
        /// The server address is ignored and the request is replayed like any other.
        /// </summary>
        public int SendRequest<TRequest, TResponse>(string serverAddress, string endPoint, TRequest request, Action<MideRel.ServerComms.GameServerComms.Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters) where TRequest : class where TResponse : class {
            return SendRequest(endPoint, request, callback, requestParameters, urlParameters);
        }
    }

    /// <summary>
    /// Serves a login rebuilt from cached tutorial state. The constructor puts the real session
    /// token and key into that cached object. Each call ignores the request and recorded reply,
    /// runs the relogin action, and returns the same cached object.
    /// </summary>
    public class RecordedReloginCustomHandler : IRecordedResponseCustomHandler {
        private Communication.ServerResponseLogin _recordedLogin;
        private Action _onReloginAction;

        public RecordedReloginCustomHandler(string sessionToken, string key,
            Communication.ServerResponseLogin recordedLogin, Action onReloginAction) {
            _recordedLogin = recordedLogin;
            _onReloginAction = onReloginAction;
            _recordedLogin.Player.SessionToken = sessionToken;
            _recordedLogin.Key = key;
        }

        public string HandlerId => "Login";

        public object HandleResponseObject(object requestObject, object responseObject) {
            _onReloginAction.SafeInvoke();
            return _recordedLogin;
        }
    }

    /// <summary>
    /// Patches the recorded login with the real player's token, name, key, tutorial players and
    /// Facebook id. It also copies the skin of the building at FIRST_BUILDING from the real board
    /// and swaps the carrot king for the tutorial player with the same id. Returns null for any
    /// other reply type.
    /// </summary>
    public class RecordedLoginCustomHandler : IRecordedResponseCustomHandler {

        private const int FIRST_BUILDING = 15;
        private Communication.ServerResponseLogin _realLogin;
        private ITutorialModel _tutorialModel;

        public string HandlerId => "Login";

        public RecordedLoginCustomHandler(Communication.ServerResponseLogin realLogin, ITutorialModel tutorialModel) {
            _realLogin = realLogin;
            _tutorialModel = tutorialModel;
        }

        public object HandleResponseObject(object requestObject, object responseObject) {
            var loginResponse = responseObject as Communication.ServerResponseLogin;
            if (loginResponse == null) {
                return null;
            }

            loginResponse.Player.SessionToken = _realLogin.Player.SessionToken;
            loginResponse.Player.Name = _realLogin.Player.Name;
            loginResponse.Key = _realLogin.Key;
            loginResponse.PlayersInTutorial = _realLogin.PlayersInTutorial;
            loginResponse.Player.FacebookId = _realLogin.Player.FacebookId;
            loginResponse.Board.Buildings[FIRST_BUILDING].SkinVariation =
                _realLogin.Board.Buildings[FIRST_BUILDING].SkinVariation;
            loginResponse.CarrotKingPlayer =
                _tutorialModel.GetTutorialPlayer(loginResponse.CarrotKingPlayer.PublicPlayerId);
            return responseObject;
        }
    }

    public class RecordedSetAppearanceCustomHandler : IRecordedResponseCustomHandler {
        public string HandlerId => "SetAppearance";

        /// <summary>
        /// The recorded avatar is replaced with the one in the request. If either object has the
        /// wrong type or the request has no AvatarId, null is returned, which makes the request
        /// fail.
        /// </summary>
        public object HandleResponseObject(object requestObject, object responseObject) {
            var response =
                responseObject as BoardKings.Themes.Communication.ServerResponseChangeAppearance;
            var request = requestObject as BoardKings.Themes.Communication.ServerRequestChangeAppearance;

            if (response == null || request == null || !request.AvatarId.HasValue) {
                return null;
            }

            response.CurrentAvatar.AvatarId = request.AvatarId.Value;
            return response;
        }
    }

    public class RecordedTownHallCustomHandler : IRecordedResponseCustomHandler {

        private const int FIRST_BUILDING = 15;
        private Communication.ServerResponseLogin _realLogin;

        public string HandlerId => "TownHallUpgrade";
        
        public RecordedTownHallCustomHandler(Communication.ServerResponseLogin realLogin) {
            _realLogin = realLogin;
        }
        
        /// <summary>
        /// Copies the real board's skin variation for the building at FIRST_BUILDING into the
        /// upgraded board state, so the recorded upgrade keeps the player's look.
        /// </summary>
        public object HandleResponseObject(object requestObject, object responseObject) {
            var serverResponse = responseObject as BoardKings.Building.ServerResponseBuildingUpgrade;
            if (serverResponse == null) {
                return null;
            }
            serverResponse.BoardExpansionState.Buildings[FIRST_BUILDING].SkinVariation = _realLogin.Board.Buildings[FIRST_BUILDING].SkinVariation;
            return responseObject;
        }
    }

    public class RecordedStealCustomHandler : IRecordedResponseCustomHandler {
        private IKingStealModel _kingStealModel;
        private ITutorialModel _tutorialModel;
        
        public string HandlerId => "Steal";

        public RecordedStealCustomHandler(IKingStealModel kingStealModel, ITutorialModel tutorialModel) {
            _kingStealModel = kingStealModel;
            _tutorialModel = tutorialModel;
        }

        /// <summary>
        /// Replaces the recorded victims and carrot king with tutorial players of the same ids. The
        /// current king is then placed in the slot the player chose, and the chosen victim moves to
        /// slot 1.
        /// </summary>
        public object HandleResponseObject(object requestObject, object responseObject) {
            var serverResponse = responseObject as BoardKings.Steal.Communication.ServerResponseSteal;
            var serverRequest = requestObject as BoardKings.Steal.Communication.ServerRequestSteal;
            
            if (serverResponse == null || serverRequest == null) {
                return null;
            }

            var recordedKing = _tutorialModel.GetTutorialPlayer(_kingStealModel.CurrentKing.PublicPlayerId);
            // This reads slot 1's resources from the recorded reply before the loop below replaces
            // the entries, and gives them to the king's tutorial player.
            recordedKing.Resources = serverResponse.VictimsPlayers[1].Resources;
            
            serverResponse.CarrotKingPlayer = _tutorialModel.GetTutorialPlayer(serverResponse.CarrotKingPlayer.PublicPlayerId);
            
            for (int ix = 0; ix < serverResponse.VictimsPlayers.Length; ++ix) {
                serverResponse.VictimsPlayers[ix] = _tutorialModel.GetTutorialPlayer(serverResponse.VictimsPlayers[ix].PublicPlayerId);
            }

            // With victims [A, B, C] and StealIndex 2, the slot-1 write gives [A, C, C] and the
            // next write gives [A, C, King]. A null index is treated as 0, giving [King, A, C].
            // SelectedSkinIndex keeps the raw value, so it may be null.
            var stealIndex = serverRequest.StealIndex ?? 0;
            var victim = serverResponse.VictimsPlayers[stealIndex];
            serverResponse.VictimsPlayers[1] = victim;
            serverResponse.VictimsPlayers[stealIndex] = recordedKing;
            serverResponse.SelectedSkinIndex = serverRequest.StealIndex;
            
            return responseObject;
        }
    }

    public class RecordedTravelCustomHandler : IRecordedResponseCustomHandler {
        private ITutorialModel _tutorialModel;
        
        public string HandlerId => "Travel";

        public RecordedTravelCustomHandler(ITutorialModel tutorialModel) {
            _tutorialModel = tutorialModel;
        }
        
        /// <summary>
        /// Replaces the recorded board owner with the tutorial player of the same public id.
        /// Returns null when the reply is not a go-to-board reply.
        /// </summary>
        public object HandleResponseObject(object requestObject, object responseObject) {
            var travelResponse = responseObject as BoardKings.Mingleboard.Data.ServerResponseGoToBoard;
            if (travelResponse == null) {
                return null;
            }
            
            travelResponse.OwnerPlayerData = _tutorialModel.GetTutorialPlayer(travelResponse.OwnerPlayerData.PublicPlayerId);
            return travelResponse;
        }
    }

    public class RecordedPayJailFineCustomHandler : IRecordedResponseCustomHandler {
        private BoardKings.Game.Communication.ServerResponseLogin _realLogin;

        private const int FIRST_BUILDING = 15;

        public string HandlerId => "PayJailFine";

        public RecordedPayJailFineCustomHandler(BoardKings.Game.Communication.ServerResponseLogin realLogin) {
            _realLogin = realLogin;
        }
        
        /// <summary>
        /// Copies the real board's skin variation for the building at FIRST_BUILDING into the
        /// jail-action reply's board.
        /// </summary>
        public object HandleResponseObject(object requestObject, object responseObject) {
            var serverResponse = responseObject as global::Police.Communication.ServerResponseChooseJailAction;
            if (serverResponse == null) {
                return null;
            }
            serverResponse.PlayerBoardData.Buildings[FIRST_BUILDING].SkinVariation = _realLogin.Board.Buildings[FIRST_BUILDING].SkinVariation;
            return serverResponse;
        }
    }
    
    
    
    public class RecordedTravelBackCustomHandler : IRecordedResponseCustomHandler {
        private BoardKings.Game.Communication.ServerResponseLogin _realLogin;

        private const int FIRST_BUILDING = 15;

        public string HandlerId => "TravelBack";

        public RecordedTravelBackCustomHandler(BoardKings.Game.Communication.ServerResponseLogin realLogin) {
            _realLogin = realLogin;
        }
        
        /// <summary>
        /// Copies the real board's skin variation for the building at FIRST_BUILDING into the owned
        /// board state of the dice reply.
        /// </summary>
        public object HandleResponseObject(object requestObject, object responseObject) {
            var serverResponse = responseObject as BoardKings.Dice.Communication.ServerResponseAttackThrowDice;
            if (serverResponse == null) {
                return null;
            }
            serverResponse.OwnedBoardState.Buildings[FIRST_BUILDING].SkinVariation = _realLogin.Board.Buildings[FIRST_BUILDING].SkinVariation;
            return serverResponse;
        }
    }
}
