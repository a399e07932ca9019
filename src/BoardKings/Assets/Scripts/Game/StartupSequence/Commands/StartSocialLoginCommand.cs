/*
 * Runs the social game services login at startup and publishes the result on
 * LoginContext.SocialLoginPromise. A saved flag for each session type decides whether to try at
 * all. When the flag is off, the promise is dispatched with no analytics. A configured
 * LoginThirdPartyId succeeds at once with that id. Otherwise a coroutine on a helper GameObject
 * tries to authenticate, writes the third-party id to LoginContext and the session model, and
 * dispatches or fails the promise. Success saves the flag as 1 and failure as 0, so after a
 * failure later startups of that session type skip login until the key is written again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Analytics.Events.Preloading;
using BoardKings.Game.Communication.Server;
using BoardKings.Logs;
using BoardKings.Scripts.Utils;
using MideRel.Logs;
using MideRel.SaveManger;
using MideRel.Utils;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class StartSocialLoginCommand : BaseStartupCommand
	{
		private const string SAVE_MANAGER_SOCIAL_LOGIN_KEY_TEMPLATE = "SOCIAL_LOGIN_{0}";

		/// <summary>
		/// How long each retry to login takes before being considered a failure
		/// </summary>
		private const float SOCIAL_LOGIN_RETRY_TIMEOUT = 5;

		/// <summary>
		/// How many times to try and login before considered a failure
		/// </summary>
		private const int SOCIAL_LOGIN_RETRY_AMOUNT = 3;

		private const string AUTHENTICATION_SKIP_LOG_MESSAGE = "Social login skipped";
		private const string AUTHENTICATION_SUCCESS_LOG_MESSAGE = "Social login complete";
		private const string AUTHENTICATION_RETRYING_LOG_MESSAGE = "Retrying social login";
		private const string AUTHENTICATION_ERROR_LOG_MESSAGE = "Social login returned with error";
		private const string AUTHENTICATION_FAILED_LOG_MESSAGE = "Social login failed";
		private const string AUTHENTICATION_FAILED_WITH_TIMEOUT_LOG_MESSAGE = "Social login timedout";

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		[Inject]
		public BKLoadingContext LoadingContext { get; private set; }

		[Inject]
		public MideRel.SocialGameServices.ISocialGameServicesManager SocialGameServicesManager { get; set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		protected override void InternalExecute(bool forceFail)
		{
			// The promise is published before any branch runs, so every path dispatches or fails
			// this same instance.
			IPromise loginPromise = new Promise();
			LoginContext.SocialLoginPromise = loginPromise;

			bool shouldSocialLogin = CheckShouldSocialLogin();

			if (shouldSocialLogin)
			{
				PerformRealLogin(loginPromise, forceFail);
			}
			else
			{
				HandleSkip(loginPromise);
			}
		}

		private void PerformRealLogin(IPromise loginPromise, bool forceFail)
		{
			bool shouldSkipAuthentication = TryPerformFakeThirdPartyLogin(loginPromise);

			if (shouldSkipAuthentication)
			{
				return;
			}

			// The start event is sent only for real attempts, after the configured-id check. A
			// forced failure still reports a start followed by a failed end.
			ReportSocialLoginStartToAnalytics();

			if (forceFail)
			{
				HandleFailure(loginPromise, 0, new Exception(FORCE_FAIL_MESSAGE));
				return;
			}

			IEnumerator coroutine = PerformAuthenticationWithRetryCoroutine(SOCIAL_LOGIN_RETRY_AMOUNT, SOCIAL_LOGIN_RETRY_TIMEOUT, loginPromise);
			JBMonoHelper.HelperGameObject.StartCoroutine(coroutine);
		}

		private bool TryPerformFakeThirdPartyLogin(IPromise loginPromise)
		{
			BKServerConfiguration serverConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
			bool shouldImitateLogin = !string.IsNullOrEmpty(serverConfiguration.LoginThirdPartyId);

			if (!shouldImitateLogin)
			{
				return false;
			}

			ApplyToLoginContext(serverConfiguration.LoginThirdPartyId);
			// The configured-id path reports success with 0 retries and sends no start event.
			HandleSuccess(loginPromise, 0);

			return true;
		}

		private IEnumerator PerformAuthenticationWithRetryCoroutine(int totalRetries, float singleTryTimeout, IPromise loginPromise)
		{
			int retries = 0;

			while (retries < totalRetries)
			{
				// Checked at the start of each loop, so an attempt that timed out but finished
				// authenticating afterwards is counted as a success on the next pass.
				if (SocialServicesUtils.IsAuthenticated(SocialGameServicesManager))
				{
					ApplySocialIdLoginContext();
					HandleSuccess(loginPromise, retries);

					yield break;
				}

				bool didSucceed = false;
				bool didAttemptComplete = false;
				// Each attempt gets its own deadline; the loop below yields one frame at a time
				// until the callback runs or the deadline passes.
				float timeoutTime = Time.time + singleTryTimeout;

				SocialGameServicesManager.TryToAuthenticate((success) =>
				{
					didSucceed = success;
					didAttemptComplete = true;
					SaveShouldSocialLogin(success);
				});

				while (Time.time < timeoutTime && !didAttemptComplete)
				{
					yield return null;
				}

				if (didSucceed)
				{
					ApplySocialIdLoginContext();
					HandleSuccess(loginPromise, retries);

					yield break;
				}

				// Only timed-out attempts are retried. If the callback returns false, login fails
				// at once with no retry.
				retries++;

				//callback returned but with an error.
				if (didAttemptComplete)
				{
					BKLoggingService.Log(AUTHENTICATION_ERROR_LOG_MESSAGE, LogLevelType.Error);
					HandleFailure(loginPromise, retries, new Exception(AUTHENTICATION_FAILED_LOG_MESSAGE));
					yield break;
				}

				//timedout
				BKLoggingService.Log(AUTHENTICATION_FAILED_WITH_TIMEOUT_LOG_MESSAGE, LogLevelType.Error);
				// The retry message is logged only when another attempt remains; after the third
				// timeout the loop ends.
				if (retries < totalRetries)
				{
					BKLoggingService.Log(AUTHENTICATION_RETRYING_LOG_MESSAGE, LogLevelType.Error);
				}
			}

			// Reached only when every attempt timed out. Example: three timeouts leave retries at
			// 3, which is passed to the failure report.
			HandleFailure(loginPromise, retries, new Exception(AUTHENTICATION_FAILED_LOG_MESSAGE));
		}

		private void ApplySocialIdLoginContext()
		{
			// If the services report no authenticated user, no id is written, but the caller still
			// handles the attempt as a success.
			if (!SocialServicesUtils.IsAuthenticated(SocialGameServicesManager))
			{
				return;
			}

			ApplyToLoginContext(SocialGameServicesManager.Active.localUser.id);
		}

		private void ApplyToLoginContext(string thridPartyId)
		{
			LoginContext.ThirdPartyId = thridPartyId;
			SessionModel.PlayerIdentifier.ThirdPartyId = thridPartyId;
		}

		private bool CheckShouldSocialLogin()
		{
			string saveKey = GetSocialLoginSaveKey();
			// Login is attempted when the loaded value is above zero. SaveShouldSocialLogin writes
			// only 1 or 0, and 1 is given for the key when nothing is stored.
			bool shouldSocialLogin = JellySaveManager.Load(saveKey, 1) > 0;
			return shouldSocialLogin;
		}

		private void SaveShouldSocialLogin(bool value)
		{
			string saveKey = GetSocialLoginSaveKey();
			JellySaveManager.SaveInt(saveKey, value ? 1 : 0);
		}

		private string GetSocialLoginSaveKey()
		{
			BKSessionType sessionType = LoadingContext.SessionType;
			// The session type is formatted into the key, so each session type keeps its own flag.
			string saveKey = string.Format(SAVE_MANAGER_SOCIAL_LOGIN_KEY_TEMPLATE, sessionType);
			return saveKey;
		}

		private void HandleSuccess(IPromise loginPromise, int retriesPerformed)
		{
			BKLoggingService.Log(AUTHENTICATION_SUCCESS_LOG_MESSAGE);
			LoadingService.ReportProgress<StartSocialLoginCommand>(1f);

			// Saving true here also covers the configured-id path, which never calls
			// TryToAuthenticate.
			SaveShouldSocialLogin(true);
			ReportSocialLoginEndToAnalytics(true, retriesPerformed);
			loginPromise.Dispatch();
		}

		private void HandleSkip(IPromise loginPromise)
		{
			BKLoggingService.Log(AUTHENTICATION_SKIP_LOG_MESSAGE);
			LoadingService.ReportProgress<StartSocialLoginCommand>(1f);
			// Skipping dispatches the promise as a success and leaves the saved flag unchanged.
			loginPromise.Dispatch();
		}

		private void HandleFailure(IPromise loginPromise, int retriesPerformed, Exception e)
		{
			BKLoggingService.Log(AUTHENTICATION_FAILED_LOG_MESSAGE, LogLevelType.Error);
			LoadingService.ReportProgress<StartSocialLoginCommand>(1f);

			// Saving false makes CheckShouldSocialLogin skip login on later startups with this
			// session type.
			SaveShouldSocialLogin(false);
			ReportSocialLoginEndToAnalytics(false, retriesPerformed, e);
			loginPromise.ReportFail(e);
		}

		private void ReportSocialLoginStartToAnalytics()
		{
			BKAnalyticsEventStartSocialGamesLogin loginStartedEvent = new BKAnalyticsEventStartSocialGamesLogin();

			ReportPreloadingAnalyticsEvent(loginStartedEvent);
		}

		private void ReportSocialLoginEndToAnalytics(bool succeeded, int retriesPerformed, Exception failureException = null)
		{
			BKAnalyticsEventSocialGamesLoginEnded loginEnd = new BKAnalyticsEventSocialGamesLoginEnded
			{
				DidSucceed = succeeded,
				RetryAmount = retriesPerformed
			};

			if (!succeeded)
			{
				PopulateErrorProperties(loginEnd, ClientReportableEventType.SocialLoginFailed, failureException);
			}

			ReportPreloadingAnalyticsEvent(loginEnd);
		}
	}
}
