/*
 * SendRequest serializes the request to UTF-8 JSON, builds the url from the base address, the end
 * point and the escaped url parameters, and hands a GameServerRequest to the requests marshal.
 * When the marshal reports the request finished, the response is deserialized into the response
 * type, passed to the callback, and then raised through ServerMessaging to every listener
 * registered for that type. The marshal's send, response, retry and error events are forwarded as
 * this object's events. If no marshal is given, one is created on a GameObject that persists
 * across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MideRel.Logs;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using Newtonsoft.Json;
using UnityEngine;

namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// Sends JSON requests to the game server at serverBaseAddress/endPoint, one after the other (through the requests
	/// marshal), and hands each callback the parsed response; listeners registered by response type hear it too.
	/// </summary>
	public class GameServerCommunicator : IServerCommunicator, ILoggable
	{
		const string CONTENT_TYPE_HEADER = "Content-Type";
		const string JSON_CONTENT_TYPE = "application/json";
		const string NO_CACHE_PARAMETER = "?nocache=";

		readonly string _serverBaseAddress;
		readonly IRequestsMarshal _requestsMarshal;
		readonly ServerMessaging _serverMessaging = new ServerMessaging();

		public event Action<ServerRequestEventArgs> OnSendRequest;
		public event Action<ServerResponse> OnReceivedResponse;
		public event Action<ServerResponse> OnRetry;
		public event Action<ServerResponse> OnError;

		public GameServerCommunicator(string serverBaseAddress, IRequestsMarshal requestsMarshal)
		{
			// Trailing slashes are trimmed because BuildUrl adds exactly one slash before the end
			// point; a null address becomes empty, which gives urls that start with a slash.
			_serverBaseAddress = (serverBaseAddress ?? string.Empty).TrimEnd('/');
			_requestsMarshal = requestsMarshal ?? CreateRequestsMarshal();
			// The lambdas read this object's events at the moment they fire, so handlers added
			// after construction are still reached.
			_requestsMarshal.OnSendRequest += eventArgs => { if (OnSendRequest != null) OnSendRequest(eventArgs); };
			_requestsMarshal.OnReceivedResponse += response => { if (OnReceivedResponse != null) OnReceivedResponse(response); };
			_requestsMarshal.OnRetry += response => { if (OnRetry != null) OnRetry(response); };
			_requestsMarshal.OnError += response => { if (OnError != null) OnError(response); };

			DefaultRequestParameters = RequestParameters.DefaultParameters;
			Settings = CommunicatorSettings.Default;
		}

		public IJellyLogger InternalLogger { get; set; }

		public RequestParameters DefaultRequestParameters { get; set; }

		public CommunicatorSettings Settings { get; set; }

		public int SendRequest<TRequest, TResponse>(string endPoint, TRequest request, Action<Response<TResponse>> callback = null,
			RequestParameters requestParameters = null, params string[] urlParameters) where TRequest : class where TResponse : class
		{
			var headers = new Dictionary<string, string> { { CONTENT_TYPE_HEADER, JSON_CONTENT_TYPE } };
			byte[] serializedRequest = Encoding.UTF8.GetBytes(SerializeRequest(request));
			IServerRequest serverRequest = CreateServerRequest(BuildUrl(endPoint, urlParameters), headers, serializedRequest,
				requestParameters ?? DefaultRequestParameters);

			Log(string.Format("Sending {0} #{1}", endPoint, serverRequest.RequestId), LogLevelType.Log);

			// The callback runs before the registered listeners, and both receive the same
			// Response, including failed ones whose data is the type's default.
			_requestsMarshal.SendRequest(serverRequest, finishedRequest =>
			{
				Response<TResponse> response = ParseResponse<TResponse>(endPoint, finishedRequest.GetResponse());
				if (callback != null)
				{
					callback(response);
				}
				Raise(response);
			});

			// The id is taken from the request object, so it is known before any response arrives
			// and matches the id in the log line.
			return serverRequest.RequestId;
		}

		public void Register<TResponse>(Action<Response<TResponse>> listenerMethod)
		{
			_serverMessaging.Register(listenerMethod);
		}

		public void Unregister<TResponse>(Action<Response<TResponse>> listenerMethod)
		{
			_serverMessaging.Unregister(listenerMethod);
		}

		public void Raise<TResponse>(Response<TResponse> response)
		{
			_serverMessaging.Raise(response);
		}

		protected virtual IServerRequest CreateServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
		{
			return new GameServerRequest(url, headers, serializedRequest, parameters);
		}

		protected virtual string SerializeRequest<TRequest>(TRequest request)
		{
			return JsonConvert.SerializeObject(request);
		}

		protected virtual TResponse DeserializeResponse<TResponse>(string responseData)
		{
			return JsonConvert.DeserializeObject<TResponse>(responseData);
		}

		/// <summary>
		/// Only an Ok response is deserialized. If deserialization throws, the response is rebuilt
		/// as Fail with the exception message, keeping the id, raw data and retry count, so callers
		/// see a failure instead of an exception. A response that is not Ok is only logged as a
		/// warning and carries default data.
		/// </summary>
		Response<TResponse> ParseResponse<TResponse>(string endPoint, ServerResponse serverResponse)
		{
			TResponse responseData = default(TResponse);

			if (serverResponse.ResponseStatus == ResponseStatusType.Ok)
			{
				try
				{
					responseData = DeserializeResponse<TResponse>(serverResponse.ResponseData);
				}
				catch (Exception exception)
				{
					Log(string.Format("Failed parsing the response of {0}: {1}", endPoint, exception.Message), LogLevelType.Error);
					serverResponse = new ServerResponse(serverResponse.RequestId, ResponseStatusType.Fail, serverResponse.ResponseData,
						exception.Message, serverResponse.RetryCount);
				}
			}
			else
			{
				Log(string.Format("{0} #{1} ended with {2}: {3}", endPoint, serverResponse.RequestId, serverResponse.ResponseStatus,
					serverResponse.ErrorMessage), LogLevelType.Warn);
			}

			return new Response<TResponse>(serverResponse, responseData);
		}

		string BuildUrl(string endPoint, string[] urlParameters)
		{
			var url = new StringBuilder(_serverBaseAddress).Append('/').Append(endPoint);
			if (urlParameters != null)
			{
				foreach (string urlParameter in urlParameters)
				{
					url.Append('/').Append(Uri.EscapeDataString(urlParameter));
				}
			}

			if (Settings != null && Settings.PreventCachedReponses)
			{
				url.Append(NO_CACHE_PARAMETER).Append(DateTime.UtcNow.Ticks);
			}

			return url.ToString();
		}

		/// <summary>
		/// Messages are dropped while no InternalLogger is set.
		/// </summary>
		void Log(string message, LogLevelType logLevel)
		{
			if (InternalLogger != null)
			{
				InternalLogger.Log(message, logLevel);
			}
		}

		/// <summary>
		/// The marshal gets its own GameObject kept across scene loads, so a scene change does not
		/// destroy it.
		/// </summary>
		static IRequestsMarshal CreateRequestsMarshal()
		{
			var marshalObject = new GameObject("GameServerRequestsMarshal");
			UnityEngine.Object.DontDestroyOnLoad(marshalObject);
			return marshalObject.AddComponent<SequentialRequestsMarshal>();
		}
	}
}
