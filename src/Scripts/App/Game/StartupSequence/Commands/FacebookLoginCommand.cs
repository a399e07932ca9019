/*
 * Supplies the Facebook identity for the startup login step. It takes the identity either from a
 * configured id and token, or from the Facebook SDK login when the session type is Facebook; any
 * other session finishes with no identity. Results go into LoginContext and the session's player
 * identifier, and LoginCommand later copies them into its login request. The command retains
 * itself on entry and releases through PerformRelease, which also starts caching friends' pictures
 * and reports full progress. Login failures are logged, sent to analytics and answered with a
 * popup or the no-connection screen.
 */
using BoardKings.External.Facebook;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using MideRel.Facebook.DataTypes;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using strange.extensions.injector.api;
using strange.extensions.promise.api;
using System;
using strange.extensions.promise.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class FacebookLoginCommand : BaseStartupCommand
    {
        private const string LOGGER_PREFIX = "FacebookLoginCommand";

        private IJellyLogger _logger;

        [Inject]
        public ShowPopupSignal ShowPopupSignal { get; private set; }

        [Inject]
        public BKLoadingContext LoadingContext { get; private set; }

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }

        [Inject]
        public CacheFriendsPicturesSignal CacheFriendsPicturesSignal { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }

        /// <summary>
        /// Runs after injection, so BKLoggingService is already set when the logger is created.
        /// _logger must exist before any failure callback logs through it.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        protected override void InternalExecute(bool forceFail)
        {
            // Keeps the command alive across the asynchronous login; each successful path ends in
            // PerformRelease, which balances this call.
            Retain();

            BKServerConfiguration serverConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            // A non-empty configured id skips the SDK entirely. The configured id and token go
            // into the context, the business token is set to null and the country code keeps its
            // earlier value.
            if (!string.IsNullOrEmpty(serverConfiguration.LoginFacebookId))
            {
                ApplyToContext(serverConfiguration.LoginFacebookId,
                               serverConfiguration.LoginFacebookAccessToken);

                PerformRelease();
            }
            else
            {
                // Sessions of any other type need no Facebook identity, so the command finishes at
                // once without touching the context.
                if (LoadingContext.SessionType != BKSessionType.Facebook)
                {
                    PerformRelease();
                    return;
                }

                ReportStartToAnalytics();

                IPromise loginPromise = StartLoginProcess(forceFail);

                // OnFacebookLoginFailure handles a rejected promise and OnFacebookLoggedIn a
                // resolved one.
                loginPromise.Fail(OnFacebookLoginFailure);
                loginPromise.Then(OnFacebookLoggedIn);
            }
        }

        private IPromise StartLoginProcess(bool forceFail)
        {
            IPromise loginPromise = null;

            if (!forceFail)
            {
                loginPromise = BKFacebookService.Login();
            }
            else
            {
                // With forceFail, an already-failed promise carrying FORCE_FAIL_MESSAGE replaces
                // the SDK call, so the failure path runs without contacting Facebook.
                loginPromise = new Promise();
                loginPromise.ReportFail(new Exception(FORCE_FAIL_MESSAGE));
            }

            return loginPromise;
        }

        private void OnFacebookLoginFailure(Exception error)
        {
            // Only FacebookSdkCallFailException carries a reason. Any other error, including the
            // forced-fail exception, is logged and reported with reason None.
            FacebookSdkCallFailException failException = error as FacebookSdkCallFailException;
            FacebookSdkCallFailReason failReason = failException != null ? failException.FacebookSdkCallFailReason : FacebookSdkCallFailReason.None;
            string errorMessage = error == null ? "Unknown error" : error.Message;
            _logger.Log("Failed connecting to facebook: reason {0} - {1}",
                        LogLevelType.Error,
                        failReason,
                        errorMessage);

            ReportEndToAnalytics(false, failReason, error);

            // A missing critical permission gets its own popup. Every other failure first checks
            // reachability, so an offline device sees the no-connection screen instead of the
            // Facebook error popup.
            if (failReason == FacebookSdkCallFailReason.CriticalPermissionNotGranted)
            {
                ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.PermissionNeeded, null, PopupPriorityType.Critical));
            }
            else
            {
                if(!ConnectivityService.IsInternetReachable)
                {
                    ConnectivityService.ShowNoConnection(true);
                }
                else
                {
                    var popupData = new ShowPopupData(PopupType.CantConnectFacebook,
                                                      null,
                                                      PopupPriorityType.Critical);
                    // The popup's trigger name is the failure reason's enum name, e.g. None for
                    // errors that are not SDK failures.
                    popupData.TriggerName = failReason.ToString();
                    ShowPopupSignal.Dispatch(popupData);
                }
            }
        }

        /// <summary>
        /// Shared completion step: dispatches the friends-pictures caching signal, marks this
        /// command's loading progress as 1 and releases the retain taken in InternalExecute.
        /// </summary>
        private void PerformRelease()
        {
            CacheFriendsPicturesSignal.Dispatch();
            LoadingService.ReportProgress<FacebookLoginCommand>(1f);
            Release();
        }

        private void OnFacebookLoggedIn()
        {
            ApplyToContext(BKFacebookService.UserData.ScopedId,
                           BKFacebookService.CurrentAccessToken,
                           BKFacebookService.UserData.Location,
                           BKFacebookService.UserData.BusinessToken);

            ReportEndToAnalytics(true);

            PerformRelease();
        }

        private void ApplyToContext(string facebookId, string facebookAccessToken, FacebookLocation userLocation = null, string facebookBusinessToken = null)
        {
            LoginContext.FacebookId = facebookId;
            LoginContext.FacebookAccessToken = facebookAccessToken;
            LoginContext.FacebookBusinessToken = facebookBusinessToken;
            // Country code is written only when both the location and its data are present;
            // otherwise LoginContext keeps whatever it held.
            if(userLocation != null && userLocation.LocationData != null)
            {
                LoginContext.CountryCode = userLocation.LocationData.CountryCode;
            }
            // The id is also recorded on the session's player identifier, not only in
            // LoginContext.
            SessionModel.PlayerIdentifier.FacebookId = facebookId;
        }

        private void ReportStartToAnalytics()
        {
            Analytics.Events.Preloading.BKAnalyticsEventFacebookLoginStart analyticsEvent = new Analytics.Events.Preloading.BKAnalyticsEventFacebookLoginStart();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        private void ReportEndToAnalytics(bool didSucceed, FacebookSdkCallFailReason facebookFailReason = FacebookSdkCallFailReason.None, Exception error = null)
        {
            Analytics.Events.Preloading.BKAnalyticsEventFacebookLoginEnd analyticsEvent = new Analytics.Events.Preloading.BKAnalyticsEventFacebookLoginEnd()
            {
                DidSucceed = didSucceed
            };
            // Failure events add the reason's enum name and error details from
            // PopulateErrorProperties under FacebookLoginFailed; success events only set
            // DidSucceed.
            if (!didSucceed)
            {
                analyticsEvent.FacebookFailReason = facebookFailReason.ToString();
                PopulateErrorProperties(analyticsEvent, ClientReportableEventType.FacebookLoginFailed, error);
            }
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
