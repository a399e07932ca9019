/*
 * Runs queued server requests one at a time from Unity's Update loop. SendRequest queues a request
 * with its callback and enables the component. Each frame, Update starts the next request if none
 * is running, and when that request reports done it runs the callback and clears the slot. Events
 * raised by the running request are forwarded through this object's own events. When the queue is
 * empty and nothing is running, the component disables itself, which stops Update until the next
 * SendRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.ServerComms.EventArguments;
using MideRel.ServerComms.Interfaces;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.ServerComms.GameServerComms
{
	public class SequentialRequestsMarshal : MonoBehaviour, ILoggable, IRequestsMarshal, IServerRequestCallbacks
	{
		const string CALLBACK_ERROR_FORMAT = "Failed while calling callback: {0}";

		public event Action<ServerRequestEventArgs> OnSendRequest;
		public event Action<ServerResponse> OnReceivedResponse;
		public event Action<ServerResponse> OnRetry;
		public event Action<ServerResponse> OnError;

		/// <summary>
		/// Requests not yet started, in arrival order; StartNextRequest dequeues from the front.
		/// </summary>
		readonly Queue<IServerRequest> _gameServerRequests = new Queue<IServerRequest>();
		/// <summary>
		/// Callback per request; it also guards against duplicates, because a request found here is
		/// not queued again.
		/// </summary>
		readonly IDictionary<IServerRequest, Action<IServerRequest>> _callbacksByRequest = new Dictionary<IServerRequest, Action<IServerRequest>>();

		/// <summary>
		/// The single running request, or null between requests.
		/// </summary>
		IServerRequest _pendingRequest;

		public IJellyLogger InternalLogger { get; set; }

		public void SendRequest(IServerRequest gameServerRequest, Action<IServerRequest> callback)
		{
			ArgumentValidator.AssertNotNull(gameServerRequest, "gameServerRequest");
			ArgumentValidator.AssertNotNull(callback, "callback");

			// A request that is already queued or still running keeps its first callback, and the
			// new callback is dropped.
			if (!_callbacksByRequest.ContainsKey(gameServerRequest))
			{
				_gameServerRequests.Enqueue(gameServerRequest);
				_callbacksByRequest.Add(gameServerRequest, callback);
			}

			// Re-enables the component so Update runs again after it turned itself off on an empty
			// queue.
			if (!isActiveAndEnabled)
			{
				enabled = true;
			}
		}

		protected void Update()
		{
			if (IsThereNoPendingRequests())
			{
				enabled = false;
				return;
			}

			if (_pendingRequest == null)
			{
				_pendingRequest = StartNextRequest();
			}

			if (_pendingRequest.IsDone())
			{
				FinalizeRequest();
			}
		}

		IServerRequest StartNextRequest()
		{
			IServerRequest pendingRequest = _gameServerRequests.Dequeue();

			pendingRequest.OnSendRequest += PendingRequestOnSendRequest;
			pendingRequest.OnReceivedResponse += PendingRequestOnReceivedResponse;
			pendingRequest.OnRetry += PendingRequestOnRetry;
			pendingRequest.OnError += PendingRequestOnOnError;
			pendingRequest.StartRequest();

			return pendingRequest;
		}

		void PendingRequestOnSendRequest(ServerRequestEventArgs eventArgs)
		{
			OnSendRequest.SafeInvoke(eventArgs);
		}

		void PendingRequestOnReceivedResponse(ServerResponse serverResponse)
		{
			OnReceivedResponse.SafeInvoke(serverResponse);
		}

		void PendingRequestOnRetry(ServerResponse serverResponse)
		{
			OnRetry.SafeInvoke(serverResponse);
		}

		void PendingRequestOnOnError(ServerResponse serverResponse)
		{
			OnError.SafeInvoke(serverResponse);
		}

		void FinalizeRequest()
		{
			if (_callbacksByRequest.ContainsKey(_pendingRequest))
			{
				Action<IServerRequest> callbackRef = _callbacksByRequest[_pendingRequest];
				try
				{
					callbackRef.Invoke(_pendingRequest);
				}
				catch (Exception exception)
				{
					LoggerUtils.SafeLog(InternalLogger, CALLBACK_ERROR_FORMAT, LogLevelType.Error, exception);
				}
				// The entry is removed even when the callback threw, so the same request object
				// can be sent again later.
				_callbacksByRequest.Remove(_pendingRequest);
			}

			_pendingRequest = null;
		}

		bool IsThereNoPendingRequests()
		{
			return _gameServerRequests.Count <= 0 && _pendingRequest == null;
		}
	}
}
