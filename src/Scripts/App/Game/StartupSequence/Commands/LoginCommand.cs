/*
 * Sends the server login request, built from the identity and profile data that earlier startup
 * steps left in LoginContext, and shows simulated loading progress until the response arrives. On
 * success the response is stored in LoginContext, initializes the session model and analytics
 * session properties, and is broadcast through ResponseLoginSuccessSignal. Both outcomes are
 * reported to analytics. The command retains itself on entry and releases in LoginCallback.
 */
using BoardKings.Game.Communication;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Context;
using System.Collections;
using BoardKings.Analytics.Events.Preloading;
using MideRel.Utils;
using strange.extensions.injector.api;
using strange.extensions.promise.api;
using UnityEngine;
using System;
using MideRel.Extensions;
using strange.extensions.promise.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class LoginCommand : BaseStartupCommand
    {
        /// <summary>
        /// Seconds over which the simulated progress climbs from 0 to 1.
        /// </summary>
        private const float FakeProgressTime = 2f;

        /// <summary>
        /// Handle to the running progress coroutine, kept so LoginCallback can stop it. It stays
        /// null when forceFail skipped the request.
        /// </summary>
        private Coroutine _fakeProgressRoutine;

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IGameServerMediatorService GameServerMediatorService { get; set; }

        [Inject]
        public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; set; }

        protected override void InternalExecute(bool forceFail)
        {
            Retain();

            string uniqueDeviceId = SessionModel.PlayerIdentifier.UniqueDeviceId;

            // Every field comes from LoginContext, so values such as FacebookId and CountryCode
            // are present only if earlier steps set them.
            RequestLoginData loginData = new RequestLoginData(uniqueDeviceId)
            {
                FBID = LoginContext.FacebookId,
                FBAccessToken = LoginContext.FacebookAccessToken,
                CountryCode = LoginContext.CountryCode,
                FBBusinessToken = LoginContext.FacebookBusinessToken,
                PushNotificationsToken = LoginContext.PushNotificationsToken,
                TPID = LoginContext.ThirdPartyId,
                SelectedAvatarId = LoginContext.SelectedAvatarId,
                Name = LoginContext.ChosenPlayerName,
            };

            ReportStartToAnalytics();

            IPromise<ServerResponseLogin> loginPromise = StartLogin(loginData, forceFail);
            loginPromise.Then(LoginCallback)
                        .Fail(OnLoginFailed);
        }

        private IPromise<ServerResponseLogin> StartLogin(RequestLoginData loginData, bool forceFail)
        {
            IPromise<ServerResponseLogin> loginPromise = null;

            if (!forceFail)
            {
                loginPromise = GameServerMediatorService.RequestLogin(loginData);
                // The progress coroutine starts only when a real request is sent, and it runs on
                // the shared helper GameObject.
                _fakeProgressRoutine = JBMonoHelper.HelperGameObject.StartCoroutine(FakeLoginProgress());
            }
            else
            {
                loginPromise = new Promise<ServerResponseLogin>();
                loginPromise.ReportFail(new Exception(FORCE_FAIL_MESSAGE));
            }

            return loginPromise;
        }

        /// <summary>
        /// Reports elapsed time divided by FakeProgressTime once per frame, e.g. 0.5 after one
        /// second and then 1 after two seconds. It is unrelated to the real progress of the
        /// request.
        /// </summary>
        private IEnumerator FakeLoginProgress()
        {
            float timePassed = 0f;

            while(timePassed < FakeProgressTime)
            {
                LoadingService.ReportProgress<LoginCommand>(timePassed / FakeProgressTime);
                timePassed += Time.deltaTime;
                yield return null;
            }

            LoadingService.ReportProgress<LoginCommand>(1);
        }

        private void OnLoginFailed(Exception exception)
        {
            ReportEndToAnalytics(false, exception);
        }

        private void LoginCallback(ServerResponseLogin loginResponse)
        {
            LoginContext loginContext = LoginContext;
            // Later steps depend on this stored response; InitializeVideoRewardAdapterCommand
            // throws when LoginResponse is null.
            loginContext.LoginResponse = loginResponse;

            SessionModel.Initalize(loginResponse);
            BKAnalyticsManager.ApplyServerSessionCommonProperties(loginResponse.AnalyticsProperties);

            ResponseLoginSuccessSignal.Dispatch(loginResponse);

            LoadingService.ReportProgress<LoginCommand>(1);
            // Stopping the coroutine after reporting 1 keeps its later frames from reporting a
            // smaller fraction again.
            if(_fakeProgressRoutine != null)
            {
                JBMonoHelper.HelperGameObject.StopCoroutine(_fakeProgressRoutine);
                _fakeProgressRoutine = null;
            }
            ReportEndToAnalytics(true);
            Release();
        }

        private void ReportStartToAnalytics()
        {
            BKAnalyticsEventLoginStart analyticsEvent = new BKAnalyticsEventLoginStart();
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }

        private void ReportEndToAnalytics(bool didSucceed, Exception exception = null)
        {
            var analyticsEvent = new BKAnalyticsEventLoginEnd()
            {
                DidSucceed = didSucceed
            };
            if (!didSucceed)
            {
                // Server communication errors carry their own error code and message. Any other
                // exception goes through PopulateErrorProperties under ServerLoginFailed.
                GameServerCommunicationException communicationException = exception as GameServerCommunicationException;
                if (communicationException != null)
                {
                    analyticsEvent.ErrorCode = communicationException.ErrorCode.ToString();
                    analyticsEvent.ErrorMessage = communicationException.Message;
                }
                else
                {
                    PopulateErrorProperties(analyticsEvent, ClientReportableEventType.ServerLoginFailed, exception);
                }
            }
            ReportPreloadingAnalyticsEvent(analyticsEvent);
        }
    }
}
