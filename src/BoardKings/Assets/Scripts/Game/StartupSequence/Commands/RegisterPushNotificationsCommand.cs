/*
 * Initializes push notifications at startup and resolves LoginContext.PushPromise whether
 * initialization succeeds, fails, times out or is forced to fail. The service callback resolves a
 * local promise. DelayedDispatcher.TimeoutPromise wraps it with FALLBACK_TIMEOUT and a default
 * args value with all flags false. OnPushNotificationsInitialized stores the device token only
 * when remote notifications succeeded, resolves the push promise, reports analytics and reports
 * full progress.
 */
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Utils.DelayDispatch;
using MideRel.PushNotifications.Events;
using MideRel.PushNotifications.Interfaces;
using RSG;
using strange.extensions.promise.api;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class RegisterPushNotificationsCommand : BaseStartupCommand
	{
		private const float FALLBACK_TIMEOUT = 5.0f;

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public IPushNotificationsService PushNotificationsService { get; private set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		protected override void InternalExecute(bool forceFail)
		{
			// Created as an RSG.Promise so that the cast to RSG.Promise in
			// OnPushNotificationsInitialized holds.
			LoginContext.PushPromise = new RSG.Promise();

			if (forceFail)
			{
				ForceFailPush();
				return;
			}

			// The same timeout is given to the service and to the wrapping timeout promise.
			float timeToDispatchFail = FALLBACK_TIMEOUT;
			Promise<InitializePushEventArgs> initializationPromise = new Promise<InitializePushEventArgs>();
			PushNotificationsService.Initialize((args) =>
			{
				initializationPromise.Resolve(args);
			}, timeToDispatchFail);

			DelayedDispatcher.TimeoutPromise(initializationPromise, timeToDispatchFail, new InitializePushEventArgs(false, false, null, null))
				.Then((args) =>
				{
					OnPushNotificationsInitialized(args);
				});
		}

		private void ForceFailPush()
		{
			InitializePushEventArgs args = new InitializePushEventArgs(false, false, null, FORCE_FAIL_MESSAGE);
			OnPushNotificationsInitialized(args);
		}

		private void OnPushNotificationsInitialized(InitializePushEventArgs eventArgs)
		{
			// The token is kept only when remote notifications succeeded. The push promise is
			// resolved in either case, never rejected here.
			if (eventArgs.RemoteNotifiactionsSuccess)
			{
				LoginContext.PushNotificationsToken = eventArgs.DeviceToken;
			}

			((RSG.Promise)LoginContext.PushPromise).Resolve();
			ReportPushStateToAnalytics(eventArgs);

			LoadingService.ReportProgress<RegisterPushNotificationsCommand>(1.0f);
		}

		private void ReportPushStateToAnalytics(InitializePushEventArgs eventArgs)
		{
			BKAnalyticsEventPushNotificationsState pushTokenEvent = new BKAnalyticsEventPushNotificationsState();

			// The error is taken from the overall Success flag, which is separate from the
			// RemoteNotifiactionsSuccess flag checked for the token.
			if (!eventArgs.Success)
			{
				PopulateErrorProperties(pushTokenEvent, ClientReportableEventType.PushNotificationsFailed, eventArgs.FailReason);
			}

			ReportPreloadingAnalyticsEvent(pushTokenEvent);
		}
	}
}
