/*
 * Shared login flow. InternalProcess refuses to run before the SDK is initialized, resets the last
 * result and reason, and hands the two callbacks to the subclass's PerformLogin. OnLoginSucceeded
 * then passes a nominal success through checks for cancellation, a missing token, an invalid
 * result and the subclass's critical-permission test, sending each rejection to OnLoginFailed so
 * that every path settles CurrentProcess.
 */
using System;
using BoardKings.Game.Processor;
using MideRel.Logs;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors.Login
{
    public abstract class BaseLoginProcessor : BaseFacebookProcessor, ILoginProcessor
    {
        private const string LOGIN_SUCCESS_FORMAT = "Facbook login successful {0}: {1}";
        private const string LOGIN_FAILED_FORMAT = "Facebook login failed. Reason: {0}";

        public FacebookSdkLoginResult LastLoginResult { get; private set; }

        protected BaseLoginProcessor(IFacebookManager facebookManager) : base(facebookManager)
        {
        }

        protected override void InternalProcess()
        {
            // Failing here leaves LastFailReason at None, as StartProcess set it.
            if (!FacebookManager.IsInitialized)
            {
                CurrentProcess.ReportFail(null);
                return;
            }

            // Cleared so that a failed attempt never exposes the previous attempt's result.
            LastLoginResult = null;
            LastFailReason = FacebookSdkCallFailReason.None;
            
            PerformLogin(OnLoginSucceeded, OnLoginFailed);
        }

        protected void OnLoginSucceeded(FacebookSdkLoginResult loginResult)
        {
            if (loginResult.Canceled)
            {
                OnLoginFailed(FacebookSdkCallFailReason.LoginCanceled);
                return;
            }

            // A result without a token is treated as a cancellation and reported with the same
            // LoginCanceled reason.
            if (loginResult.AccessToken == null)
            {
                OnLoginFailed(FacebookSdkCallFailReason.LoginCanceled);
                return;
            }

            if (!loginResult.IsValid)
            {
                OnLoginFailed(FacebookSdkCallFailReason.LoginResultIsInvalid);
                return;
            }

            if (!AreCriticalPermissionsApproved(loginResult))
            {
                OnLoginFailed(FacebookSdkCallFailReason.CriticalPermissionNotGranted);
            }
            else
            {
                // Stored only on full success; this is the value later callers read from
                // LastLoginResult.
                LastLoginResult = loginResult;
                JellyLogger.Log(string.Format(LOGIN_SUCCESS_FORMAT, GetType().Name, loginResult.RawResult), LogLevelType.Log);
                CurrentProcess.Dispatch();
            }
        }

        protected void OnLoginFailed(FacebookSdkCallFailReason failReason)
        {
            JellyLogger.Log(string.Format(LOGIN_FAILED_FORMAT, failReason), LogLevelType.Error);
            
            LastFailReason = failReason;
            CurrentProcess.ReportFail(null);
        }

        protected abstract void PerformLogin(Action<FacebookSdkLoginResult> success, Action<FacebookSdkCallFailReason> fail);
        protected abstract bool AreCriticalPermissionsApproved(FacebookSdkLoginResult loginResult);
    }
}
