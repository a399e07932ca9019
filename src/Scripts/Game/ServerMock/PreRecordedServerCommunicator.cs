/*
 * Replays a recorded response sequence, loaded from Resources, in place of the game server. Each
 * SendRequest takes the recording at the current index and checks that its endpoint code matches
 * the requested endpoint. It then deserializes the response, optionally passes it through a custom
 * handler keyed by the recording's CustomHandlerId, and invokes the callback synchronously. The
 * constructor registers the handlers, choosing a relogin or a fresh login handler from the
 * tutorial's saved state. The relogin handler's callback records a saved sequence number, and once
 * the counter reaches 3, a non-zero saved number replaces the index so replay resumes partway
 * through. The event-registration members of IServerCommunicator have empty bodies.
 */
using System.Collections.Generic;
using MideRel.Extensions;
using System;
using BoardKings.Game.Communication;
using BoardKings.Steal;
using BoardKings.Tutorial;
using MideRel.Logs;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.GameServerComms;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Game.ServerMock
{
    public class PreRecordedServerCommunicator : IPreRecordedSequencer, IServerCommunicator
    {
        private const string RESPONSE_RECORDING_PATH = "Recordings/Tutorial/Tutorial";
        /// <summary>
        /// Request count at which a non-zero _savedRequestNumber replaces the counter.
        /// </summary>
        private const int SET_SAVED_REQUEST_NUMBER_POINT = 3;

        /// <summary>
        /// Index of the next recording to replay. It advances only after a fully successful
        /// request, so after any failure the next call reads the same recording.
        /// </summary>
        private int _requestNumber;
        private ResponseRecordingScriptable _responseRecording;

        /// <summary>
        /// Handlers keyed by HandlerId. AddCustomHandler ignores duplicate ids, so the first
        /// handler registered for an id is the one used.
        /// </summary>
        private Dictionary<string, IRecordedResponseCustomHandler> _handlerMap = new Dictionary<string, IRecordedResponseCustomHandler>();
        private IJellyLogger _logger;

        /// <summary>
        /// Set by the relogin handler's callback; zero means no jump.
        /// </summary>
        private int _savedRequestNumber;
        
        public PreRecordedServerCommunicator(IJellyLogger logger, ITutorialModel tutorialModel, IKingStealModel kingStealModel, ServerResponseLogin realLogin)
        {
            _logger = logger;
            _responseRecording = Resources.Load<ResponseRecordingScriptable>(RESPONSE_RECORDING_PATH);

            ResolveWhichLoginHandlerToApply(tutorialModel, realLogin);
            AddCustomHandler(new RecordedSetAppearanceCustomHandler());
            AddCustomHandler(new RecordedTravelCustomHandler(tutorialModel));
            AddCustomHandler(new RecordedTravelBackCustomHandler(realLogin));
            AddCustomHandler(new RecordedPayJailFineCustomHandler(realLogin));
            AddCustomHandler(new RecordedTownHallCustomHandler(realLogin));
            AddCustomHandler(new RecordedStealCustomHandler(kingStealModel, tutorialModel));
        }

        public int CurrentCommunicationSequence
        {
            get { return _requestNumber; }
        }

        /// <summary>
        /// Returns the index the request consumed. On any failure it returns the unchanged counter
        /// and never invokes the callback. Example: with _requestNumber 2 and _savedRequestNumber
        /// 7, a successful call returns 2 and builds the ServerResponse with sequence 3. Because
        /// the counter now equals 3, it is then set to 7, so the next request reads recording 7.
        /// requestParameters and urlParameters are not used.
        /// </summary>
        public int SendRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters)
            where TRequest : class
            where TResponse : class
        {
            ResponseRecording recording = TryGetRecording(endPoint);

            if (recording == null)
            {
                _logger.Log("No Recording", LogLevelType.Warn);
                return _requestNumber;
            }

            string response = recording.Response;

            // The ServerResponse still carries the raw recorded JSON string, even when a custom
            // handler replaces the deserialized object.
            TResponse jsonResponse = JsonUtil.Deserialize<TResponse>(response);
            if (jsonResponse == null)
            {
                _logger.Log("Failed to deserialize", LogLevelType.Warn);
                return _requestNumber;
            }

            if (!string.IsNullOrEmpty(recording.CustomHandlerId))
            {
                if (!_handlerMap.ContainsKey(recording.CustomHandlerId))
                {
                    _logger.Log("No custom handler {0}", LogLevelType.Warn, recording.CustomHandlerId);
                    return _requestNumber;
                }

                // If a handler returns an object of another type, the as cast turns it into null
                // and the request is treated as failed.
                jsonResponse = _handlerMap[recording.CustomHandlerId].HandleResponseObject(request, jsonResponse) as TResponse;

                if (jsonResponse == null)
                {
                    _logger.Log("Failed to handle {0} response using custom handler {1}", LogLevelType.Warn, endPoint, recording.CustomHandlerId);
                    return _requestNumber;
                }
            }

            int output = _requestNumber;
            _requestNumber++;

            if (callback != null)
            {
                ServerResponse serverResponse = new ServerResponse(_requestNumber, recording.Status, response, recording.Error, 0);
                Response<TResponse> fullResponse = new Response<TResponse>(serverResponse, jsonResponse);
                callback.Invoke(fullResponse);
            }

            // This check runs after the handler and callback, so a saved number set during this
            // same request is already visible to it.
            if (_requestNumber == SET_SAVED_REQUEST_NUMBER_POINT && _savedRequestNumber != 0)
            {
                _requestNumber = _savedRequestNumber;
            }

            return output;
        }

        /// <summary>
        /// Returns null when no recording asset was loaded, the recordings are used up, the
        /// endpoint has no code in ClientEndpointCodes.Map, or that code differs from the current
        /// recording's endpoint. It never moves the index.
        /// </summary>
        public ResponseRecording TryGetRecording(string endPoint)
        {
            if (_responseRecording == null)
            {
                return null;
            }

            if (_responseRecording.Recordings.Length <= _requestNumber)
            {
                _logger.Log("End or recorded responses", LogLevelType.Warn);
                return null;
            }

            ResponseRecording recording = _responseRecording.Recordings[_requestNumber];

            if (!ClientEndpointCodes.Map.ContainsKey(endPoint))
            {
                _logger.Log("Such endpoint {0} does not have a server action mapped", LogLevelType.Warn, endPoint);
                return null;
            }

            if (ClientEndpointCodes.Map[endPoint] != recording.EndPoint)
            {
                _logger.Log("Wront endpoint {0}, expecting {1}", LogLevelType.Warn, endPoint, recording.EndPoint);
                return null;
            }

            return recording;
        }

        /// <summary>
        /// A relogin handler is used only when the tutorial has saved recorded state that can be
        /// rebuilt into a login response. That handler gets the real session token and key, and its
        /// callback reapplies the saved tutorial players and the saved communication sequence. If
        /// rebuilding fails, the tutorial state is reinitialised from the real login and the normal
        /// login handler is used, as when there is no saved state.
        /// </summary>
        private void ResolveWhichLoginHandlerToApply(ITutorialModel tutorialModel, ServerResponseLogin realLogin)
        {
            bool hasRecordedState = tutorialModel.TutorialState != null && !tutorialModel.TutorialState.RecordedState.IsNullOrEmpty();

            if (hasRecordedState)
            {
                var preRecordedLogin = tutorialModel.GetPreRecordedState();
                if (preRecordedLogin != null)
                {
                    AddCustomHandler(new RecordedReloginCustomHandler(
                        realLogin.Player.SessionToken,
                        realLogin.Key,
                        preRecordedLogin,
                        () =>
                        {
                            tutorialModel.ApplyRandomTutorialPlayers(preRecordedLogin.PlayersInTutorial);
                            _savedRequestNumber = tutorialModel.TutorialState.RecordedCommunicationSequence;
                        }));
                }
                else
                {
                    _logger.Log("Could not recreate ServerResponseLogin from saved state", LogLevelType.Error);
                    tutorialModel.InitializeTutorialState(realLogin, true);
                    AddCustomHandler(new RecordedLoginCustomHandler(realLogin, tutorialModel));
                }
            }
            else
            {
                AddCustomHandler(new RecordedLoginCustomHandler(realLogin, tutorialModel));
            }
        }

        private void AddCustomHandler(IRecordedResponseCustomHandler customHandler)
        {
            if (_handlerMap.ContainsKey(customHandler.HandlerId))
            {
                return;
            }

            _handlerMap.Add(customHandler.HandlerId, customHandler);
        }


        /// <summary>
        /// Both properties return null and discard any assigned value.
        /// </summary>
        public RequestParameters DefaultRequestParameters
        {
            get { return null; }
            set { }
        }

        public CommunicatorSettings Settings
        {
            get { return null; }
            set { }
        }
        
        /// <summary>
        /// serverAddress is not used; the call is forwarded to the endpoint-only overload.
        /// </summary>
        public int SendRequest<TRequest, TResponse>(string serverAddress, string endPoint, TRequest request, Action<Response<TResponse>> callback = null, RequestParameters requestParameters = null, params string[] urlParameters)
            where TRequest : class
            where TResponse : class
        {
            return SendRequest(endPoint, request, callback, requestParameters, urlParameters);
        }
        

        #region IServerCommunicator implementation

#pragma warning disable 0067
        public event Action<ServerResponse> OnError;
        public event Action<ServerResponse> OnReceivedResponse;
        public event Action<ServerResponse> OnRetry;
        public event Action<ServerRequestEventArgs> OnSendRequest;
#pragma warning restore 0067

        public void Raise<TResponse>(Response<TResponse> response)
        {
        }

        public void Register<TResponse>(Action<Response<TResponse>> listenerMethod)
        {
        }

        public void Reset()
        {
        }

        public void Unregister<TResponse>(Action<Response<TResponse>> listenerMethod)
        {
        }

        #endregion
    }
}
