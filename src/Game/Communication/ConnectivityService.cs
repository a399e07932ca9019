/*
 * Decides whether the internet is reachable by combining Unity's reachability flag with the result
 * of the last periodic check. When the feature flag is on and the platform is not Facebook, a
 * coroutine checks every 10 seconds. It skips the web request when a server call has succeeded
 * since the last tick. ShowNoConnection shows a critical popup and, when it closes, either
 * triggers a reconnect or runs the given callback.
 */
using BoardKings.Game.FeatureFlags;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Game.Signals;
using MideRel.Extensions;
using MideRel.Utils;
using strange.extensions.signal.impl;
using System;
using System.Collections;
using UnityEngine;

namespace BoardKings.Game.Communication
{
	public class ConnectivityService : IConnectivityService
	{
		private const int CONNECTION_RETRY_TIMEOUT = 30;
		private const string CONNECTION_PING_CHECK_URL = "https://www.google.com";
		private const int CONNECTION_PING_CHECK_TIME = 10;

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public ReconnectSignal ReconnectSignal { get; set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		public int ConnectionRetryTimeout { get { return CONNECTION_RETRY_TIMEOUT; } }
		public int ConnectionRetryCount { get; set; }

		public Signal RequestSucceededSignal { get; } = new Signal();
		
		private bool _connectivityCheckedExternally;
		private Coroutine _pingCoroutine;
		private bool _lastPingReachable = true;
		
		public bool IsInternetReachable
		{
			get
			{
				// The result is false when the device reports no network or the last check failed.
				// If the coroutine never started, _lastPingReachable stays true and only the
				// device flag matters.
				if (Application.internetReachability == NetworkReachability.NotReachable || !_lastPingReachable)
				{
					return false;
				}

				return true;
			}		
		}

		public void ShowNoConnection(bool relogin, Action callback = null)
		{
			var context = new ClosePopupContext();
			// The popup context's closed promise decides what happens once the popup is dismissed.
			context.ClosedPromise.Finally(() => OnConnectionRelogin(relogin, callback));
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.NoConnection, context, PopupPriorityType.Critical));
		}

		private void OnConnectionRelogin(bool relogin, Action callback = null)
		{
			if (relogin)
			{
				ReconnectSignal.Dispatch();
			}
			else
			{
				callback.SafeInvoke();
			}
		}

		public void SuccessfulConnectionResponse()
		{
			_lastPingReachable = true;
			// This lets the next ping tick trust the success instead of sending its own request.
			_connectivityCheckedExternally = true;
			RequestSucceededSignal.Dispatch();
		}

		[PostConstruct]
		public void PostConstruction()
		{
			if (FeatureFlagsModel.CheckConnectivityWithPing && TargetPlatformHelper.CurrentDeploymentPlatform != TargetPlatformType.Facebook)
			{
				_pingCoroutine = JBMonoHelper.HelperGameObject.StartCoroutine(CheckPing());
			}
		}

		[Deconstruct]
		public void Deconstruct()
		{
			if (_pingCoroutine != null)
			{
				JBMonoHelper.HelperGameObject.StopCoroutine(_pingCoroutine);
			}
		}

		private IEnumerator CheckPing()
		{
			while (true)
			{
				yield return new WaitForSeconds(CONNECTION_PING_CHECK_TIME);
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					//no internet, no point of check ext. connection
					_lastPingReachable = false;
					continue;
				}
				
				if (_connectivityCheckedExternally)
				{
					_lastPingReachable = true;
					_connectivityCheckedExternally = false;
					continue;
				}
				var www = new WWW(CONNECTION_PING_CHECK_URL);
				yield return www;
				// Any error text marks the connection unreachable until a later tick or a
				// successful server response sets it back.
				_lastPingReachable = string.IsNullOrEmpty(www.error);
			}
		}
	}
}
