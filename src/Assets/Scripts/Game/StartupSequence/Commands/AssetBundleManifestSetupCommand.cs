/*
 * Startup step that downloads the remote asset bundle manifest and passes it to the asset bundle
 * service. The command retains itself, builds the manifest URL from the static files configuration
 * and issues a GET with a 20 second timeout. The response handler parses the JSON into a manifest
 * and reports progress. On a failed response or any exception it retries once, and after that it
 * shows the no-connection screen. The command releases itself only when a response is handled
 * without starting another request.
 */
using System;
using BoardKings.AssetBundles;
using BoardKings.Game.Communication;
using BoardKings.Game.Configuration;
using BoardKings.Utils;
using BoardKings.Utils.Web;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class AssetBundleManifestSetupCommand : BaseStartupCommand
    {
        private const float DEFAULT_TIMEOUT = 20f;
        /// <summary>
        /// With one retry the manifest is requested at most twice. The first failure raises
        /// _currentRetries to 1 and requests again, and the second failure finds no retries left
        /// and falls back.
        /// </summary>
        private const int DEFAULT_MAX_RETRIES = 1;

        private int _currentRetries;
        private string _manifestURL;

        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IConnectivityService ConnectivityService { get; private set; }

        [Inject]
        public IAssetBundleService AssetBundleService { get; private set; }


        protected override void InternalExecute(bool forceFail)
        {
            Retain();
            _currentRetries = 0;
            StaticFilesServerConfiguration config = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();
            _manifestURL = UrlUtils.CombineUriToString(config.AssetBundleBaseUrl + "/", config.AssetBundleManifestFileName);
            RequestJson(_manifestURL);
        }


        private void RequestJson(string url)
        {
            // Runs before every request, including the retry, so the local manifest is set up even
            // when the download later fails.
            AssetBundleService.InitializeLocalManifest();
            
            WebUtils.Get(url, DEFAULT_TIMEOUT, OnResponse);
        }


        private void OnResponse(WebResponse<string> response)
        {
            int retriesBefore = _currentRetries;
			try
			{
				if (response.IsSuccess)
				{
					HandleResponseResult(response.Result);
					LoadingService.ReportProgress<AssetBundleManifestSetupCommand>(1f);
				}
				else
				{
                    OnFailure((int)response.ResponseCode, new Exception(response.ErrorMessage));
				}					
			}
			catch (Exception ex)
			{
                // Parse or service errors thrown while handling a successful response count as
                // failures too, so they also consume the retry.
                OnFailure(0, ex);
			}
			finally
            {
				// Skips Release when this response started a retry, because the new request's
				// handler will end the command instead. Success and the final fallback leave the
				// count unchanged, so they release here.
				if (_currentRetries == retriesBefore)
					Release();
			}			
        }

        private void HandleResponseResult(string loadedText)
        {
            BKAssetBundleManifest bKAssetBundleManifest = new BKAssetBundleManifest();
            // Half progress is reported before parsing; full progress is reported by OnResponse
            // only after the remote manifest is initialized.
            LoadingService.ReportProgress<AssetBundleManifestSetupCommand>(0.5f);
            JsonUtility.FromJsonOverwrite(loadedText, bKAssetBundleManifest);

            AssetBundleService.InitializeRemoteManifest(bKAssetBundleManifest);
        }

        private void OnFailure(int responseCode, Exception ex)
        {
            bool hasRetries = _currentRetries < DEFAULT_MAX_RETRIES;
            if (hasRetries)
            {
                _currentRetries++;
                RequestJson(_manifestURL);
            }
            else
            {
                OnFallBack();
            }
        }

        private void OnFallBack()
        {
            ConnectivityService.ShowNoConnection(true, null);
        }
    }
}
