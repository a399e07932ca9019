/*
 * Wraps a Facebook SDK mediator behind one manager that checks SDK initialization before most
 * calls and reports failures through the caller's callbacks instead of throwing. Initialize must
 * run first: it stores the mediator, creating a default one when none is passed, and subscribes to
 * the mediator's visibility event, which is raised again as UnityVisibilityChanged. Until then
 * IsInitialized is false, so guarded operations fail at once with SdkIsNotInitialized. Permission
 * login is a chain: a read-permission login runs first. A publish-permission login follows only
 * when publish permissions were requested and the read step was not canceled, and its result
 * replaces the read result when valid.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Permissions;
using MideRel.Facebook.DataTypes.Requests;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;

namespace MideRel.Facebook
{
    public class JellyFacebookManager : IFacebookManager,
        IFacebookWebInterface
    {
        /// <summary>
        /// Raised only through the handler that Initialize subscribes to the mediator, so it never
        /// fires before Initialize has run.
        /// </summary>
        public event Action<bool> UnityVisibilityChanged;

        private void OnUnityVisibilityChanged(bool isVisible)
        {
            // Copies the delegate to a local so that a handler unsubscribing between the null
            // check and the call cannot turn the call into a null invocation.
            Action<bool> callback = UnityVisibilityChanged;
            if (callback != null)
            {
                callback(isVisible);
            }
        }

        private const string SDK_IS_NOT_INITIALIZED_ERROR_STRING = "Facebook SDK is not initialized";
        private const string OPEN_GRAPH_REQUEST_IS_NULL = "Open graph request is null";

        /// <summary>
        /// Null until Initialize assigns it. IsInitialized and IsLoggedIn read null as false, but
        /// RevokeLogin and LogPurchaseEvent use it directly, so they must only be called after
        /// Initialize.
        /// </summary>
        private IFacebookSdkMediator _sdkMediator;

        public JellyFacebookManager()
        {
        }

        /// <summary>
        /// Forwards straight to the mediator with no initialization check, so it depends on
        /// Initialize having set the mediator.
        /// </summary>
        public void RevokeLogin(Action<bool> callback)
        {
            _sdkMediator.RevokeLogin(callback);
        }

        public void LogOut(Action successCallback, Action<FacebookSdkCallFailReason, string> failedCallback)
        {
            // Fails synchronously through the callback, and the mediator is never reached in this
            // case.
            if (IsInitialized == false)
            {
                failedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);

                return;
            }

            _sdkMediator.LogOut(successCallback, failedCallback);
        }

        /// <summary>
        /// Delegates to LoginWithAccessToken, which checks the token before it checks
        /// initialization.
        /// </summary>
        public void Login(AccessToken accessToken, Action<FacebookSdkLoginResult> loginSuccessCallback,
            Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            LoginWithAccessToken(accessToken, loginSuccessCallback, loginFailedCallback);
        }


        /// <summary>
        /// FacebookRequestedPermissionScope splits the requested permissions into read and publish
        /// sets. The read login runs first, and the publish login is chained only from its success
        /// path.
        /// </summary>
        public void Login(FacebookRequestedPermission[] permissions, Action<FacebookSdkLoginResult> loginSuccessCallback,
            Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            // A null array becomes an empty one, so the scope is built from no permissions instead
            // of from null.
            permissions = permissions ?? new FacebookRequestedPermission[0];
            FacebookRequestedPermissionScope permissionScope = new FacebookRequestedPermissionScope(permissions);
            FacebookRequestedPermission[] readPermisions = permissionScope.GetReadPermissions();
            FacebookRequestedPermission[] publishPermissions = permissionScope.GetPublishPermissions();


            LoginWithReadPermissions(readPermisions,
                readLoginResult =>
                {
                    OnLoginWithReadPermissionsFinished(readLoginResult, publishPermissions, loginSuccessCallback,
                        loginFailedCallback);
                },
                readLoginFailReason =>
                {
                    loginFailedCallback.SafeInvoke(readLoginFailReason);
                });
        }

        /// <summary>
        /// Every parameter after appId passes unchanged to the mediator's Initialize. sdkMediator
        /// lets a caller supply its own mediator in place of the default one.
        /// </summary>
        public void Initialize(Action<FacebookSdkInitializedResult> initializedCallback,
            Action<FacebookSdkCallFailReason> initializeFailedCallback,
            string appId,
            bool cookie = true,
            bool logging = true,
            bool status = true,
            bool xfbml = true,
            bool frictionlessRequests = true,
            string authResponse = null,
            string jsSdkLocale = "en_US",
            IFacebookSdkMediator sdkMediator = null)
        {
            if (sdkMediator == null)
            {
                _sdkMediator = new DefaultFacebookSdkMediator();
            }
            else
            {
                _sdkMediator = sdkMediator;
            }

            // Subscribes before the already-initialized check, so visibility events are forwarded
            // even when the SDK was initialized earlier.
            SubscribeToSdkMediatorEvents(_sdkMediator);

            // When the mediator already reports that it is initialized, answers at once with a
            // result built from the current login state and token presence, and skips a second SDK
            // initialization.
            if (IsInitialized == true)
            {
                initializedCallback.SafeInvoke(new FacebookSdkInitializedResult(true, IsLoggedIn,
                    _sdkMediator.CurrentAccessToken != null));
                return;
            }

            _sdkMediator.Initialize(appId, initializedCallback, initializeFailedCallback, cookie, logging,
                status, xfbml, frictionlessRequests, authResponse, jsSdkLocale);
        }

        /// <summary>
        /// formData is optional and reaches the mediator as null when omitted.
        /// </summary>
        public void ApiCall(string query, HttpMethod httpMethod, Action<FacebookSdkApiCallResult> resultCallback,
            Action<FacebookSdkCallFailReason, string> apiCallFailedCallback,
            IDictionary<string, string> formData = null)
        {
            if (IsInitialized == false)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);

                return;
            }

            _sdkMediator.ApiCall(query, httpMethod, resultCallback, apiCallFailedCallback, formData);
        }


        public void PostToWall(FacebookPostToWallRequest request, Action<FacebookSdkShareCallResult> resultCallback,
            Action<FacebookSdkCallFailReason, string> apiCallFaildCallback)
        {
            if (IsInitialized == true)
            {
                _sdkMediator.PostToWall(request, resultCallback, apiCallFaildCallback);
                return;
            }

            apiCallFaildCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
        }

        /// <summary>
        /// Checks initialization before it checks for a null request. Both cases fail through the
        /// callback, and the null case uses QueryIsEmpty.
        /// </summary>
        public void PostOpenGraph(FacebookPostOpenGraphRequest request, Action<FacebookSdkApiCallResult> resultCallback,
			Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            if (IsInitialized == false)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);

                return;
            }
            if (request == null)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.QueryIsEmpty,
                    OPEN_GRAPH_REQUEST_IS_NULL);
                return;
            }

            // Goes through ApiCall, which repeats the initialization check. QueryBase is the query
            // path and Parameters is the form data, sent as a POST.
            ApiCall(request.QueryBase, HttpMethod.POST, resultCallback, apiCallFailedCallback, request.Parameters);
        }

        public void SendAppInvite(FacebookAppInviteRequest request,
            Action<FacebookSdkAppRequestResult> resultCallback,
            Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            // Unlike PostOpenGraph, this checks the request before initialization, so a null
            // request reports QueryIsEmpty even when the SDK is not initialized. The message is
            // the same open graph text.
            if (request == null)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.QueryIsEmpty, OPEN_GRAPH_REQUEST_IS_NULL);
                return;
            }

            if (IsInitialized == false)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);

                return;
            }

            _sdkMediator.SendAppInvite(request, resultCallback, apiCallFailedCallback);
        }

        public void SendOGActionInvite(FacebookOGActionInviteRequest request,
            Action<FacebookSdkAppRequestResult> resultCallback,
            Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            // Tests the failure callback itself instead of using SafeInvoke. With a null callback,
            // both early failures return without reporting anything.
            bool isFailedCallbackSet = (apiCallFailedCallback != null);
            if (request == null)
            {
                if (isFailedCallbackSet)
                {
                    apiCallFailedCallback.Invoke(FacebookSdkCallFailReason.QueryIsEmpty, OPEN_GRAPH_REQUEST_IS_NULL);
                }
                return;
            }

            if (IsInitialized == false)
            {
                if (isFailedCallbackSet)
                {
                    apiCallFailedCallback.Invoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
                }

                return;
            }

            _sdkMediator.SendOGActionInvite(request, resultCallback, apiCallFailedCallback);
        }

        public void LogAppEvent(string eventName, float? value, Dictionary<string, object> parameters,
            Action<FacebookSdkCallFailReason, string> apiCallFailedCallback)
        {
            // Only the failure callback is taken, and nothing signals success to the caller.
            if (IsInitialized == false)
            {
                apiCallFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
                return;
            }

            _sdkMediator.LogAppEvent(eventName, value, parameters, apiCallFailedCallback);
        }

        public void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters = null,
            Action<FacebookSdkCallFailReason, string> failedCallback = null)
        {
            // Has no initialization check and relies on Initialize having set the mediator.
            _sdkMediator.LogPurchaseEvent(value, currency, parameters, failedCallback);
        }

        /// <summary>
        /// Returns null when the SDK is uninitialized or no user is logged in. Otherwise it wraps
        /// the SDK's static AccessToken.CurrentAccessToken, not the mediator's CurrentAccessToken.
        /// </summary>
        public FacebookSdkLoginResult GetLoginResultForCurrentState()
        {
            if (IsInitialized == false)
            {
                return null;
            }

            if (IsLoggedIn == false)
            {
                return null;
            }

            FacebookSdkLoginResult result = new FacebookSdkLoginResult(AccessToken.CurrentAccessToken);

            return result;
        }


        /// <summary>
        /// The web interface is this same object, so web calls share the mediator and state set up
        /// by Initialize.
        /// </summary>
        public IFacebookWebInterface Web
        {
            get { return this; }
        }
		
		public bool IsInitialized
		{
			get
			{
				return _sdkMediator != null && _sdkMediator.IsSdkInitialized;
			}
		}
		
		public bool IsLoggedIn
		{
			get
			{
				return _sdkMediator != null && _sdkMediator.IsLoggedIn;
			}
		}
		
		public void Pay(
	        string productId,
	        int quantity = 1,
	        string requestId = null,
	        int? quantityMin = null,
	        int? quantityMax = null,
	        string pricepointId = null,
	        string testCurrency = null,
	        Action<FacebookSdkPayApiCallResult> resultCallback = null,
	        Action<FacebookSdkCallFailReason, string> failCallback = null)
	    {
			// Needs both initialization and a logged-in user. A logged-out user on an initialized
			// SDK still gets SdkIsNotInitialized and the not-initialized message.
			if (IsInitialized == true && IsLoggedIn == true)
			{
                // The mediator takes quantityMin and quantityMax before requestId, which is a
                // different order from Pay's own parameters.
                _sdkMediator.CanvasPay(productId, quantity, quantityMin, quantityMax, requestId, pricepointId, testCurrency, resultCallback, failCallback);
			}
            else
            {
                failCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized, SDK_IS_NOT_INITIALIZED_ERROR_STRING);
            }
        }

        private void LoginWithAccessToken(AccessToken accessToken, Action<FacebookSdkLoginResult> loginSuccessCallback,
            Action<FacebookSdkCallFailReason> loginFailedCallback)
        {

            // A null token or an empty TokenString fails with AccessTokenIsEmpty, before
            // initialization is checked.
            if (accessToken == null || string.IsNullOrEmpty(accessToken.TokenString))
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.AccessTokenIsEmpty);

                return;
            }

            if (IsInitialized == false)
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);

                return;
            }

            // The mediator checks the token against the SDK. On error the SDK's current token is
            // cleared and ApiCallException is reported. On success the given token becomes
            // current, and the declined permissions are carried in the result.
            _sdkMediator.IsAccessTokenSynchronized(accessToken, (declinedPermissions, error) =>
            {
                if (error)
                {
                    AccessToken.CurrentAccessToken = null;
                    loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.ApiCallException);
                }
                else
                {
                    AccessToken.CurrentAccessToken = accessToken;
                    FacebookSdkLoginResult result = new FacebookSdkLoginResult(accessToken, declinedPermissions);
                    loginSuccessCallback.SafeInvoke(result);
                }
            });
        }

        private void LoginWithReadPermissions(FacebookRequestedPermission[] readPermissions,
            Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            if (IsInitialized == false)
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);

                return;
            }

            _sdkMediator.LoginWithReadPermissions(readPermissions, loginSuccessCallback, loginFailedCallback);
        }

        private void OnLoginWithReadPermissionsFinished(
            FacebookSdkLoginResult readPermmissionsLoginResult,
            FacebookRequestedPermission[] publishPermissions,
            Action<FacebookSdkLoginResult> loginSuccessCallback,
            Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            // A canceled read login is delivered through the success callback, not the failure
            // callback, so callers must inspect Canceled themselves.
            if (readPermmissionsLoginResult.Canceled)
            {
                loginSuccessCallback.SafeInvoke(readPermmissionsLoginResult);

                return;
            }

            // When no publish permissions were requested, the read login result is final. For
            // example, a request with only read permissions ends here.
            bool needsPublishPermissions = (publishPermissions.Length > 0);
            if (needsPublishPermissions == false)
            {
                loginSuccessCallback.SafeInvoke(readPermmissionsLoginResult);

                return;
            }

            // A failure in the publish step goes straight to the caller's failure callback, so the
            // read login result that already succeeded is not delivered in that case.
            LoginWithPublishPermissions(publishPermissions,
                publishLoginResult =>
                {
                    OnLoginWithPublishPermissionsFinished(readPermmissionsLoginResult, publishLoginResult,
                        loginSuccessCallback);
                }, loginFailedCallback);
        }

        private void LoginWithPublishPermissions(FacebookRequestedPermission[] publishPermissions,
            Action<FacebookSdkLoginResult> loginSuccessCallback, Action<FacebookSdkCallFailReason> loginFailedCallback)
        {
            if (IsInitialized == false)
            {
                loginFailedCallback.SafeInvoke(FacebookSdkCallFailReason.SdkIsNotInitialized);

                return;
            }

            _sdkMediator.LoginWithPublishPermissions(publishPermissions, loginSuccessCallback, loginFailedCallback);
        }

        private void OnLoginWithPublishPermissionsFinished(
            FacebookSdkLoginResult readPermmissionsLoginResult,
            FacebookSdkLoginResult publishPermmissionsLoginResult,
            Action<FacebookSdkLoginResult> loginSuccessCallback)
        {
            // An invalid or canceled publish login falls back to the read login result, and that
            // result still goes through the success callback.
            if (publishPermmissionsLoginResult.IsValid == false || publishPermmissionsLoginResult.Canceled)
            {
                loginSuccessCallback.SafeInvoke(readPermmissionsLoginResult);

                return;
            }

            loginSuccessCallback.SafeInvoke(publishPermmissionsLoginResult);
        }

        private void SubscribeToSdkMediatorEvents(IFacebookSdkMediator sdkMediator)
        {
            if (_sdkMediator == null)
            {
                return;
            }

            // Removing the handler before adding it keeps a single subscription when Initialize is
            // called again with the same mediator.
            sdkMediator.UnityVisibilityChanged -= OnUnityVisibillityChangedInternal;
            sdkMediator.UnityVisibilityChanged += OnUnityVisibillityChangedInternal;
        }

        private void OnUnityVisibillityChangedInternal(bool isVisible)
        {
            OnUnityVisibilityChanged(isVisible);
        }
    }
}
