using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using MideRel.Utils;

namespace MideRel.Facebook
{
    /// <summary>
    /// Talks to the Facebook SDK for the manager. The SDK here offers no sign-in: a login ends as cancelled,
    /// the user stays a guest, and the graph calls that need a signed-in user fail.
    /// </summary>
    public class DefaultFacebookSdkMediator : IFacebookSdkMediator
    {
        private const string NOT_LOGGED_IN_ERROR_STRING = "The user is not logged in to Facebook";
        private const string PAYMENT_NOT_AVAILABLE_ERROR_STRING = "Facebook payments are not available";

        public event Action<bool> UnityVisibilityChanged;

        public bool IsInLoginProcess => false; // a login ends at once
        public bool IsSdkInitialized { get; private set; }
        public bool IsLoggedIn => CurrentAccessToken != null;
        public AccessToken CurrentAccessToken => AccessToken.CurrentAccessToken;

        public void Initialize(string appId, Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback,
            bool cookie = true, bool logging = true, bool status = true, bool xfbml = true, bool frictionlessRequests = true, string authResponse = null, string jsSdkLocale = "en_US")
        {
            IsSdkInitialized = true;
            JalsaVio.Log("Facebook SDK initialized for app " + appId, LogLevelType.Log);
            initializedCallback.SafeInvoke(new FacebookSdkInitializedResult(true, IsLoggedIn, CurrentAccessToken != null));
        }

        public void IsAccessTokenSynchronized(AccessToken accessToken, Action<string[], bool> accessTokenSyncCallback)
        {
            // The token cannot be checked against the graph: report an error.
            accessTokenSyncCallback.SafeInvoke(null, true);
        }

        public void LoginWithReadPermissions(FacebookRequestedPermission[] readPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            Login(loginSuccessCallback, loginFailedCallback);
        }

        public void LoginWithPublishPermissions(FacebookRequestedPermission[] publishPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            Login(loginSuccessCallback, loginFailedCallback);
        }

        public void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
        {
            AccessToken.CurrentAccessToken = null;
            successCallback.SafeInvoke();
        }

        public void RevokeLogin(Action<bool> callback)
        {
            callback.SafeInvoke(false);
        }

        public void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback, IDictionary<string, string> formData = null)
        {
            apiCallFailedCallback.SafeInvoke(string.IsNullOrEmpty(query) ? FacebookSdkCallFailReason.QueryIsEmpty : FacebookSdkCallFailReason.ApiCallException, NOT_LOGGED_IN_ERROR_STRING);
        }

        public void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFaildCallback)
        {
            apiCallFaildCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, NOT_LOGGED_IN_ERROR_STRING);
        }

        public void SendAppInvite(FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, NOT_LOGGED_IN_ERROR_STRING);
        }

        public void SendOGActionInvite(FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, NOT_LOGGED_IN_ERROR_STRING);
        }

        public void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            JalsaVio.Log("Facebook app event: " + eventName + " " + value, LogLevelType.Trace);
        }

        public void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters = null, Action<FacebookSdkCallFailReason, string> failedCallback = null)
        {
            JalsaVio.Log("Facebook purchase event: " + value + " " + currency, LogLevelType.Trace);
        }

        public void CanvasPay(string productId, int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null,
            string testCurrency = null, Action<FacebookSdkPayApiCallResult> resultCallback = null, Action<FacebookSdkCallFailReason, string> failCallback = null)
        {
            failCallback.SafeInvoke(FacebookSdkCallFailReason.FailToPurchaseItem, PAYMENT_NOT_AVAILABLE_ERROR_STRING);
        }

        private void Login(Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            if (!IsSdkInitialized)
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);
                return;
            }

            // There is no sign-in dialog: the login ends without an access token, as a cancelled one does,
            // on a later frame, as the SDK answers.
            JBMonoHelper.HelperGameObject.StartCoroutine(AnswerLogin(loginSuccessCallback));
        }

        private IEnumerator AnswerLogin(Action<FacebookSdkLoginResult> loginSuccessCallback)
        {
            yield return null;
            loginSuccessCallback.SafeInvoke(new FacebookSdkLoginResult(CurrentAccessToken));
        }
    }
}
