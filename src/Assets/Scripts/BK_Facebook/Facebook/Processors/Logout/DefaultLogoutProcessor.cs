/*
 * Logs out through IFacebookManager without checking initialization first. The success callback
 * resolves CurrentProcess; the failure callback logs the reason and message, stores the reason and
 * fails the promise.
 */
using BoardKings.Game.Processor;
using strange.extensions.promise.impl;
using MideRel.Logs;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors.Logout
{
    public class DefaultLogoutProcessor : BaseFacebookProcessor
    {
        private const string LOGOUT_SUCCESS = "Facebook logout successful";
        private const string LOGOUT_FAILED_FORMAT = "Facebook logout failed {0}: {1}";

        public DefaultLogoutProcessor(IFacebookManager facebookManager) : base(facebookManager)
        {
        }

        protected override void InternalProcess()
        {
            // Repeats the reset that StartProcess already does before each run.
            LastFailReason = FacebookSdkCallFailReason.None;

            FacebookManager.LogOut(OnLogoutSuccess, OnLogoutFailed);
        }

        private void OnLogoutSuccess()
        {
            JellyLogger.Log(LOGOUT_SUCCESS, LogLevelType.Log);

            CurrentProcess.Dispatch();
        }

        private void OnLogoutFailed(FacebookSdkCallFailReason failReason, string errorMessage)
        {
            JellyLogger.Log(string.Format(LOGOUT_FAILED_FORMAT, failReason, errorMessage), LogLevelType.Error);
            
            // Set before ReportFail so that failure handlers already see it.
            LastFailReason = failReason;
            CurrentProcess.ReportFail(null);
        }
    }
}
