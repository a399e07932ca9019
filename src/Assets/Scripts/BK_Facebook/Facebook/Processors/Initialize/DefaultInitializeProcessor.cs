/*
 * Initializes the Facebook SDK through IFacebookManager, taking the app id from the
 * FacebookConfiguration held by the configuration manager. CurrentProcess is settled at once when
 * the SDK is already initialized or no app id is found. Otherwise it waits for the manager's
 * success or failure callback, and on failure it stores the reason in LastFailReason.
 */
using BoardKings.External.Facebook.Data;
using BoardKings.Game.Processor;
using strange.extensions.promise.impl;
using MideRel.Logs;
using MideRel.Configuration.Interfaces;
using MideRel.Facebook;
using MideRel.FacebookAdvanced.Configuration;
using MideRel.Facebook.DataTypes.SdkCallResults;

namespace BoardKings.External.Facebook.Processors.Initialize
{
    public class DefaultInitializeProcessor : BaseFacebookProcessor
    {
        private const string INITIALIZE_ERROR_FORMAT = "Unable to initialize: {0}";
        private const string INITIALIZE_SUCCESS = "Initialization succeeded";

        private readonly IConfigurationManager _configurationManager;

        public DefaultInitializeProcessor(IFacebookManager facebookManager, IConfigurationManager configurationManager) : base(facebookManager)
        {
            _configurationManager = configurationManager;
        }

        protected override void InternalProcess()
        {
            // Repeat calls after a successful initialize succeed without calling the SDK again.
            if (FacebookManager.IsInitialized)
            {
                CurrentProcess.Dispatch();
                return;
            }

            string appId = GetFacebookAppId();
            if (string.IsNullOrEmpty(appId))
            {
                // A missing configuration or empty app id fails with LastFailReason left at None,
                // which sets it apart from failures the SDK reports.
                CurrentProcess.ReportFail(null);
                return;
            }

            FacebookManager.Initialize(OnInitializeSucceeded, OnInitializeFailed, appId);
        }

        private void OnInitializeSucceeded(FacebookSdkInitializedResult result)
        {
            JellyLogger.Log(INITIALIZE_SUCCESS, LogLevelType.Log);
            CurrentProcess.Dispatch();
        }

        private void OnInitializeFailed(FacebookSdkCallFailReason failReason)
        {
            JellyLogger.Log(string.Format(INITIALIZE_ERROR_FORMAT, failReason), LogLevelType.Error);
            
            LastFailReason = failReason;
            CurrentProcess.ReportFail(null); 
        }

        private string GetFacebookAppId()
        {
            FacebookConfiguration facebookConfiguration = _configurationManager.GetConfiguration<FacebookConfiguration>();
            if (facebookConfiguration == null)
            {
                // Returning null lets InternalProcess fail the promise instead of throwing on a
                // missing configuration.
                return null;
            }

            return facebookConfiguration.AppId;
        }
    }
}
