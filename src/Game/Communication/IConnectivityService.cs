/*
 * Tracks whether the internet is reachable and a retry count, shows the no-connection prompt with
 * an optional retry button, and signals successful requests.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Communication
{
	public interface IConnectivityService
	{
		bool IsInternetReachable { get; }

		int ConnectionRetryCount { get; set; }

		Signal RequestSucceededSignal { get; }

		void ShowNoConnection(bool showRetryButton, Action callback = null);

		void SuccessfulConnectionResponse();
	}
}
