/*
 * Wraps the static Facebook SDK calls (FB) behind the mediator interface. Each public method
 * forwards to the SDK and reports back through callbacks: one for the converted result and one for
 * a FacebookSdkCallFailReason. Several methods also catch exceptions thrown while calling the SDK
 * and report them as ApiCallException with the exception message. Two flags keep work from
 * overlapping. _isInitializing blocks a second Initialize until the SDK's init callback runs, and
 * IsInLoginProcess blocks a second login until the SDK answers. The SDK's hide-Unity callback,
 * registered in Initialize, is re-raised as UnityVisibilityChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Utils;

namespace MideRel.Facebook
{
    /// <summary>
    /// Talks to the Facebook SDK (FB) for the manager: hands the SDK's answers back as the manager's results,
    /// and turns what the SDK reports (errors, granted and declined permissions) into the manager's terms.
    /// </summary>
    public class DefaultFacebookSdkMediator : IFacebookSdkMediator
    {
        /// <summary>
        /// Graph path of the current user's permissions. IsAccessTokenSynchronized reads it with
        /// GET, and RevokeLogin deletes it with DELETE.
        /// </summary>
        private const string PERMISSIONS_API_QUERY = "me/permissions";
        /// <summary>
        /// Form-data key under which IsAccessTokenSynchronized sends the string of the token being
        /// checked.
        /// </summary>
        private const string ACCESS_TOKEN_FIELD = "access_token";
        /// <summary>
        /// Action name that CanvasPay passes to FB.Canvas.Pay on every call.
        /// </summary>
        private const string CANVAS_PAY_ACTION = "purchaseitem";

        /// <summary>
        /// Raised from OnHideUnity, which FB.Init receives as its hide-Unity callback; the bool is
        /// the SDK's isUnityShown value.
        /// </summary>
        public event Action<bool> UnityVisibilityChanged;

        /// <summary>
        /// True from the FB.Init call until its completion callback runs. While it is set, another
        /// Initialize fails at once with AlreadyInProcessOfInit instead of calling FB.Init again.
        /// </summary>
        private bool _isInitializing;

        /// <summary>
        /// Set by Login just before the SDK login call, and cleared first thing in the SDK's login
        /// callback, so it is cleared whether that login then succeeds or fails.
        /// </summary>
        public bool IsInLoginProcess { get; private set; }

        public bool IsSdkInitialized
        {
            get { return FB.IsInitialized; }
        }

        public bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }

        public AccessToken CurrentAccessToken
        {
            get { return AccessToken.CurrentAccessToken; }
        }

        /// <summary>
        /// The arguments after initializedCallback go straight to FB.Init in the same order,
        /// together with OnHideUnity and the completion lambda.
        /// </summary>
        public void Initialize(string appId, Action<FacebookSdkInitializedResult> initializedCallback, Action<FacebookSdkCallFailReason> initializeFailedCallback,
            bool cookie = true, bool logging = true, bool status = true, bool xfbml = true, bool frictionlessRequests = true, string authResponse = null, string jsSdkLocale = "en_US")
        {
            if (_isInitializing)
            {
                initializeFailedCallback.SafeInvoke(FacebookSdkCallFailReason.AlreadyInProcessOfInit);
                return;
            }

            _isInitializing = true;
            FB.Init(appId, cookie, logging, status, xfbml, frictionlessRequests, authResponse, jsSdkLocale, OnHideUnity, () =>
            {
                // Cleared before the outcome is checked, so Initialize can be called again after a
                // failed init.
                _isInitializing = false;
                // The completion callback alone does not mean success; FB.IsInitialized decides
                // whether SdkIsNotInitialized is reported.
                if (!FB.IsInitialized)
                {
                    initializeFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);
                    return;
                }

                // Reports true plus two facts read right after init: whether a user is logged in
                // and whether a current access token exists.
                initializedCallback.SafeInvoke(new FacebookSdkInitializedResult(true, IsLoggedIn, CurrentAccessToken != null));
            });
        }

        /// <summary>
        /// Calls back with (declined names, false) when the graph answers validly and the body
        /// parses. It calls back with (null, true) when the answer is invalid or parsing throws.
        /// Example: a body with two permissions, one granted and one declined, gives a one-element
        /// array holding the declined name, and false.
        /// </summary>
        public void IsAccessTokenSynchronized(AccessToken accessToken, Action<string[], bool> accessTokenSyncCallback)
        {
            // The token is good if the graph answers with its permissions; the declined ones are handed back.
            var formData = new Dictionary<string, string> { { ACCESS_TOKEN_FIELD, accessToken.TokenString } };
            FB.API(PERMISSIONS_API_QUERY, HttpMethod.GET, result =>
            {
                var apiCallResult = new FacebookSdkApiCallResult(result);
                if (!apiCallResult.IsValid)
                {
                    accessTokenSyncCallback.SafeInvoke(null, true);
                    return;
                }

                // Parsing can throw on an unexpected body; the catch turns that into the same
                // (null, true) answer as an invalid call.
                FacebookPermissionCollection permissions;
                try
                {
                    permissions = JsonUtil.Deserialize<FacebookPermissionCollection>(apiCallResult.RawResult);
                }
                catch (Exception)
                {
                    accessTokenSyncCallback.SafeInvoke(null, true);
                    return;
                }

                // A missing permissions array counts as nothing declined, so the callback gets an
                // empty array rather than null.
                string[] declinedPermissions = (permissions.Permissions ?? new FacebookPermission[0])
                    .Where(permission => permission.Status == FacebookPermissionStatus.declined)
                    .Select(permission => permission.PermissionName.ToString())
                    .ToArray();
                accessTokenSyncCallback.SafeInvoke(declinedPermissions, false);
            }, formData);
        }

        /// <summary>
        /// Hands FB.LogInWithReadPermissions to the shared Login flow; everything else matches
        /// LoginWithPublishPermissions.
        /// </summary>
        public void LoginWithReadPermissions(FacebookRequestedPermission[] readPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            Login(readPermissions, FB.LogInWithReadPermissions, loginSuccessCallback, loginFailedCallback);
        }

        /// <summary>
        /// Hands FB.LogInWithPublishPermissions to the shared Login flow.
        /// </summary>
        public void LoginWithPublishPermissions(FacebookRequestedPermission[] publishPermissions, Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            Login(publishPermissions, FB.LogInWithPublishPermissions, loginSuccessCallback, loginFailedCallback);
        }

        /// <summary>
        /// Success is reported right after FB.LogOut returns. Failure is reported only if it
        /// throws, and it carries the exception message.
        /// </summary>
        public void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
        {
            try
            {
                FB.LogOut();
            }
            catch (Exception exception)
            {
                failedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
                return;
            }

            successCallback.SafeInvoke();
        }

        public void RevokeLogin(Action<bool> callback)
        {
            // Deleting the app's permissions revokes the login.
            FB.API(PERMISSIONS_API_QUERY, HttpMethod.DELETE, result =>
            {
                // Any valid graph answer to the DELETE counts as revoked. Only then is the local
                // session logged out, so a failed revoke leaves the login as it was.
                bool isRevoked = new FacebookSdkApiCallResult(result).IsValid;
                if (isRevoked)
                {
                    FB.LogOut();
                }

                callback.SafeInvoke(isRevoked);
            }, null);
        }

        /// <summary>
        /// A null or empty query fails at once with QueryIsEmpty without reaching the SDK.
        /// Otherwise the SDK's answer always reaches resultCallback, wrapped as
        /// FacebookSdkApiCallResult whether it is valid or not. apiCallFailedCallback only sees an
        /// exception thrown by the FB.API call itself.
        /// </summary>
        public void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback, IDictionary<string, string> formData = null)
        {
            if (string.IsNullOrEmpty(query))
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.QueryIsEmpty, FacebookSdkResult.EMPTY_RESPONSE_ERROR_STRING);
                return;
            }

            try
            {
                FB.API(query, httpMethod, result => resultCallback.SafeInvoke(new FacebookSdkApiCallResult(result)), formData);
            }
            catch (Exception exception)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
            }
        }

        /// <summary>
        /// A null request fails with RequestIsEmpty; otherwise the request's fields are passed to
        /// FB.FeedShare as they are, and the answer is wrapped as FacebookSdkShareCallResult.
        /// </summary>
        public void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFaildCallback)
        {
            if (request == null)
            {
                apiCallFaildCallback.SafeInvoke(FacebookSdkCallFailReason.RequestIsEmpty, FacebookSdkResult.EMPTY_RESPONSE_ERROR_STRING);
                return;
            }

            try
            {
                FB.FeedShare(request.FriendId, request.LinkUri, request.LinkName, request.LinkCaption, request.LinkDescription, request.ImageUri, request.MediaSource,
                    result => resultCallback.SafeInvoke(new FacebookSdkShareCallResult(result)));
            }
            catch (Exception exception)
            {
                apiCallFaildCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
            }
        }

        /// <summary>
        /// The three nulls leave the SDK's filters, excluded ids and maximum recipients unset; the
        /// answer is wrapped as FacebookSdkAppRequestResult.
        /// </summary>
        public void SendAppInvite(FacebookAppInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            try
            {
                FB.AppRequest(request.Message, request.TargetIds, null, null, null, request.Data, request.Title,
                    result => resultCallback.SafeInvoke(new FacebookSdkAppRequestResult(result)));
            }
            catch (Exception exception)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
            }
        }

        /// <summary>
        /// Uses the AppRequest overload that takes an OG action type and object id; the answer is
        /// wrapped the same way as in SendAppInvite.
        /// </summary>
        public void SendOGActionInvite(FacebookOGActionInviteRequest request, Action<FacebookSdkAppRequestResult> resultCallback, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            try
            {
                FB.AppRequest(request.Message, request.OGActionType, request.ObjectId, request.TargetIds, request.Data, request.Title,
                    result => resultCallback.SafeInvoke(new FacebookSdkAppRequestResult(result)));
            }
            catch (Exception exception)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
            }
        }

        /// <summary>
        /// There is no success callback: only an exception thrown by FB.LogAppEvent is reported.
        /// </summary>
        public void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters, Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            try
            {
                FB.LogAppEvent(eventName, value, parameters);
            }
            catch (Exception exception)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
            }
        }

        /// <summary>
        /// Works like LogAppEvent but through FB.LogPurchase; parameters and failedCallback are
        /// optional.
        /// </summary>
        public void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters = null, Action<FacebookSdkCallFailReason, string> failedCallback = null)
        {
            try
            {
                FB.LogPurchase(value, currency, parameters);
            }
            catch (Exception exception)
            {
                failedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException, exception.Message);
            }
        }

        /// <summary>
        /// Outcomes come only from the SDK's pay callback: a cancellation or an error string goes
        /// to failCallback, and anything else goes to resultCallback.
        /// </summary>
        public void CanvasPay(string productId, int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null,
            string testCurrency = null, Action<FacebookSdkPayApiCallResult> resultCallback = null, Action<FacebookSdkCallFailReason, string> failCallback = null)
        {
            FB.Canvas.Pay(productId, CANVAS_PAY_ACTION, quantity, quantityMin, quantityMax, requestId, pricepointId, testCurrency, result =>
            {
                var payResult = new FacebookSdkPayApiCallResult(result);
                // Cancellation is checked before the error string. A cancelled payment therefore
                // reports UserCanceledPurchase with ErrorMessage even if Error is also set.
                if (payResult.Canceled)
                {
                    failCallback.SafeInvoke(FacebookSdkCallFailReason.UserCanceledPurchase, payResult.ErrorMessage);
                }
                else if (!string.IsNullOrEmpty(payResult.Error))
                {
                    failCallback.SafeInvoke(FacebookSdkCallFailReason.FailToPurchaseItem, payResult.Error);
                }
                else
                {
                    resultCallback.SafeInvoke(payResult);
                }
            });
        }

        /// <summary>
        /// Shared by both login kinds, with sdkLogin being FB.LogInWithReadPermissions or
        /// FB.LogInWithPublishPermissions. The checks run in order: first the SDK must be
        /// initialized, then no other login may be under way. Only after both is IsInLoginProcess
        /// set and the SDK called with each permission's NameString.
        /// </summary>
        private void Login(FacebookRequestedPermission[] permissions, Action<IEnumerable<string>, FacebookDelegate<ILoginResult>> sdkLogin,
            Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            if (!IsSdkInitialized)
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);
                return;
            }

            if (IsInLoginProcess)
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.AlreadyInProcessOfLogin);
                return;
            }

            IsInLoginProcess = true;
            string[] requestedPermissions = permissions.Select(permission => permission.NameString).ToArray();
            sdkLogin(requestedPermissions, result =>
            {
                IsInLoginProcess = false;
                // A null result and a result carrying an error both fail; the SDK's error text is
                // not passed on.
                if (result == null)
                {
                    loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.LoginResultIsInvalid);
                    return;
                }

                if (!string.IsNullOrEmpty(result.Error))
                {
                    loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException);
                    return;
                }

                // A cancelled login has no token: the result tells it as cancelled.
                string[] grantedPermissions = result.AccessToken == null || result.AccessToken.Permissions == null
                    ? new string[0]
                    : result.AccessToken.Permissions.ToArray();
                // Declined means requested but not granted. Example: request three names and get
                // two granted, and the third is declined. With no token, both arrays are empty, so
                // a cancelled login still reaches loginSuccessCallback with a null token.
                string[] declinedPermissions = result.AccessToken == null
                    ? new string[0]
                    : requestedPermissions.Except(grantedPermissions).ToArray();
                loginSuccessCallback.SafeInvoke(new FacebookSdkLoginResult(result.AccessToken, declinedPermissions, grantedPermissions));
            });
        }

        private void OnHideUnity(bool isUnityShown)
        {
            UnityVisibilityChanged.SafeInvoke(isUnityShown);
        }
    }
}
