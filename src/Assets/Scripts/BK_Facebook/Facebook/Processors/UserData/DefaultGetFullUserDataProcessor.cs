/*
 * Fetches the signed-in user's profile, friends and business token with one Graph API GET, and can
 * widen the field list with invitable friends and location depending on flags in
 * IBKFacebookService. The raw JSON is deserialized into FacebookFullUserData. Every failure, from
 * a null or invalid SDK result to a null or throwing deserialization, goes to
 * OnFullUserDataResponseFailed, which sets LastFailReason and fails CurrentProcess; only a parsed
 * object sets LastFullUserData and dispatches.
 */
using BoardKings.External.Facebook.Data;
using BoardKings.Game.Processor;
using strange.extensions.promise.impl;
using System;
using MideRel.Logs;
using MideRel.Utils;
using Facebook.Unity;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors.UserData
{
    public class DefaultGetFullUserDataProcessor : BaseFacebookProcessor, IGetFullUserDataProcessor
    {
        private const string GET_FULL_USER_SUCCESS_FORMAT = "Full user received: {0}";
        private const string GET_FULL_USER_FAILED_FORMAT = "Full user failed: {0} {1}";

        private const string ERROR_STRING_FACEBOOK_SDK_CALL_RESULT_IS_NULL = "Facebook SDK call result is null";
        private const string ERROR_STRING_ERROR_PARSE_FACEBOOK_RESPONSE = "Can't parse Facebook response";

        public FacebookFullUserData LastFullUserData { get; private set; }

        private IBKFacebookService _bkFacebookService;

        public DefaultGetFullUserDataProcessor(IFacebookManager facebookManager, IBKFacebookService BKFacebookService) : base(facebookManager)
        {
            _bkFacebookService = BKFacebookService;
        }

        protected override void InternalProcess()
        {
            // Cleared first so that a failing run never leaves the previous data readable.
            LastFullUserData = null;

            string request = FacebookConsts.ME_FULL_USER_DATA_API_REQUEST;

            // The Contains check keeps the invitable-friends field from being added twice. The
            // base request never contains it, so string.Join appends it after the last field,
            // giving "...,token_for_business,invitable_friends.limit(5000)".
            if (_bkFacebookService.IsRequestInvitableFriendsPermission &&
                !request.Contains(FacebookConsts.FACEBOOK_INVITABLE_FRIENDS_PERMISSION))
            {
                request = string.Join(",", request, FacebookConsts.FACEBOOK_INVITABLE_FRIENDS_PERMISSION);
            }

            // Location is appended with no duplicate check; with both flags on, the query ends
            // "...,token_for_business,invitable_friends.limit(5000),location{...}".
            if (_bkFacebookService.FacebookLocationEnabled)
            {
                request = string.Join(",", request, FacebookConsts.FACEBOOK_LOCATION_PERMISSION);
            }

            FacebookManager.ApiCall(request, HttpMethod.GET, OnFullUserDataResponseSuccess, OnFullUserDataResponseFailed);
        }

        private void OnFullUserDataResponseSuccess(FacebookSdkApiCallResult fullUserResponseResult)
        {
            if (fullUserResponseResult == null)
            {
                OnFullUserDataResponseFailed(FacebookSdkCallFailReason.ErrorParsingFacebookResponse, ERROR_STRING_FACEBOOK_SDK_CALL_RESULT_IS_NULL);
                return;
            }

            if (!fullUserResponseResult.IsValid)
            {
                OnFullUserDataResponseFailed(FacebookSdkCallFailReason.ResponseIsInvalid, fullUserResponseResult.ErrorMessage);
                return;
            }

            // The try covers deserialization and the dispatch after it, so any exception thrown in
            // this block is reported as ErrorParsingFacebookResponse with the exception message.
            try
            {
                FacebookFullUserData fullUserData = JsonUtil.Deserialize<FacebookFullUserData>(fullUserResponseResult.RawResult);
                if (fullUserData == null)
                {
                    // The raw response is included so the log shows the text that could not be
                    // mapped.
                    string errorMessage = $"{ERROR_STRING_ERROR_PARSE_FACEBOOK_RESPONSE} : {fullUserResponseResult.RawResult}";
                    OnFullUserDataResponseFailed(FacebookSdkCallFailReason.ErrorParsingFacebookResponse, errorMessage);
                    return;
                }

                LastFullUserData = fullUserData;

                JellyLogger.Log(string.Format(GET_FULL_USER_SUCCESS_FORMAT, fullUserResponseResult.RawResult), LogLevelType.Log);
                CurrentProcess.Dispatch();
            }
            catch (Exception ex)
            {
                OnFullUserDataResponseFailed(FacebookSdkCallFailReason.ErrorParsingFacebookResponse, ex.Message);
            }
        }

        private void OnFullUserDataResponseFailed(FacebookSdkCallFailReason failReason, string errorMessage)
        {
            LastFailReason = failReason;
            JellyLogger.Log(string.Format(GET_FULL_USER_FAILED_FORMAT, failReason, errorMessage), LogLevelType.Error);
            CurrentProcess.ReportFail(null);
        }
    }
}
