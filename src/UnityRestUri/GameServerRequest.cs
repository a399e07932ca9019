/*
 * StartRequest records the start time and opens a request bus, and the marshal then polls IsDone.
 * IsDone turns the bus's outcome into a ServerResponse once and caches it, so later calls return
 * true at once and GetResponse returns that response. Ids come from a static counter shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.ServerComms.MetaData;
using UnityEngine;

namespace MideRel.ServerComms.GameServerComms
{
	/// <summary>
	/// One POST to the game server, polled by the requests marshal until it is done.
	/// A request that gets no answer within its timeout is tried again (up to its retries) and then ends as a timeout;
	/// a transport error ends it as a failure.
	/// </summary>
	public class GameServerRequest : IServerRequest
	{
		static int _lastRequestId;

		readonly string _url;
		readonly Dictionary<string, string> _headers;
		readonly byte[] _serializedRequest;
		readonly RequestParameters _parameters;

		IRequestResponseBus _requestBus;
		float _startTime;
		int _retryCount;
		ServerResponse _response;

		public event Action<ServerRequestEventArgs> OnSendRequest;
		public event Action<ServerResponse> OnReceivedResponse;
		public event Action<ServerResponse> OnRetry;
		public event Action<ServerResponse> OnError;

		public GameServerRequest(string url, Dictionary<string, string> headers, byte[] serializedRequest, RequestParameters parameters)
		{
			_url = url;
			_headers = headers;
			_serializedRequest = serializedRequest;
			_parameters = parameters ?? RequestParameters.DefaultParameters;
			// Ids rise by one per request across all instances, starting at 1.
			RequestId = ++_lastRequestId;
		}

		public int RequestId { get; private set; }

		public void StartRequest()
		{
			_startTime = Time.realtimeSinceStartup;
			_requestBus = CreateRequestBus(_url, _serializedRequest, _headers);
			if (OnSendRequest != null) OnSendRequest(new ServerRequestEventArgs(RequestId, _url));
		}

		public bool IsDone()
		{
			if (_response != null)
			{
				return true;
			}

			// Before StartRequest there is no bus, so the request counts as not done.
			if (_requestBus == null)
			{
				return false;
			}

			if (_requestBus.IsDone)
			{
				// An empty error means success. The body text is kept either way, so a failed
				// response still carries what the server sent.
				if (string.IsNullOrEmpty(_requestBus.Error))
				{
					Finish(new ServerResponse(RequestId, ResponseStatusType.Ok, _requestBus.Text, null, _retryCount));
					if (OnReceivedResponse != null) OnReceivedResponse(_response);
				}
				else
				{
					Finish(new ServerResponse(RequestId, ResponseStatusType.Fail, _requestBus.Text, _requestBus.Error, _retryCount));
					if (OnError != null) OnError(_response);
				}
				return true;
			}

			// Example: with TimeoutSecs 10 and MaxRetries 2, a silent server is retried at about
			// 10 and 20 seconds of real time. The request then ends as Timeout at about 30
			// seconds, with a retry count of 2.
			if (Time.realtimeSinceStartup - _startTime < _parameters.TimeoutSecs)
			{
				return false;
			}

			var timeoutResponse = new ServerResponse(RequestId, ResponseStatusType.Timeout, null, "Request timed out", _retryCount);
			if (_retryCount < _parameters.MaxRetries)
			{
				// The old bus is disposed before StartRequest opens a new one and resets the start
				// time, so each attempt gets the full timeout.
				_retryCount++;
				_requestBus.Dispose();
				if (OnRetry != null) OnRetry(timeoutResponse);
				StartRequest();
				return false;
			}

			Finish(timeoutResponse);
			if (OnError != null) OnError(_response);
			return true;
		}

		public ServerResponse GetResponse()
		{
			return _response;
		}

		protected virtual IRequestResponseBus CreateRequestBus(string url, byte[] serializedRequest, Dictionary<string, string> headers)
		{
			return new RequestResponseBusWww(url, serializedRequest, headers);
		}

		void Finish(ServerResponse response)
		{
			_response = response;
			_requestBus.Dispose();
		}
	}
}
