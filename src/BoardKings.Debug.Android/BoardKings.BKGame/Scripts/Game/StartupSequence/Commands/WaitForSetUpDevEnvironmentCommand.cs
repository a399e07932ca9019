/*
 * When dev environment mode is on, shows a screen where the tester picks a server URL and an asset
 * bundle URL. The choices are written into the server and static-file configurations, and the
 * preloader scene is reloaded so startup begins again with them. A static flag makes later runs in
 * the same process release straight away.
 */
using System;
using BoardKings.Preloader.UI;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Configuration;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class WaitForSetUpDevEnvironmentCommand : BaseStartupCommand
    {
        /// <summary>
        /// Static, so it survives the scene reload at the end of OnNextClick.
        /// </summary>
        static bool IsExecutedOnce;

        protected override void InternalExecute(bool forceFail = false)
        {
            Retain();

            // With forceFail set, the command stays retained and does nothing more.
            if (forceFail)
            {
                return;
            }

            SetUpDevEnvironment();
        }

        void SetUpDevEnvironment()
        {
            if (!FeatureFlagsModel.DevEnvModeEnabled || IsExecutedOnce)
            {
                Release();
                return;
            }

            var bkServerConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
            var staticFilesServerConfiguration = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();

            var devEnvUIView = DevEnvModeView.Initialize(bkServerConfiguration.DevEnvUrls, staticFilesServerConfiguration.AssetBundleBaseUrl);
            // No view was created, so startup continues with the current configuration.
            if(devEnvUIView == null) 
            { 
                Release(); 
                return; 
            }

            devEnvUIView.OnNextClick += OnNextClick;
        }

        void OnNextClick(DevEnvModeView env, string envUrl, string assetsUrl)
        {
            // Unsubscribing first means a repeated click can't apply the choice twice.
            env.OnNextClick -= OnNextClick;

            // Empty inputs keep the current URLs; a new server URL replaces the main one and every
            // communicator's address.
            if (!string.IsNullOrEmpty(envUrl))
            {
                var bkServerConfiguration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
                bkServerConfiguration.ServerUrl = envUrl;

                foreach (var serverComConfiguration in bkServerConfiguration.ServerCommunicatorConfigurations)
                {
                    serverComConfiguration.ServerAddressUrl = envUrl;
                }
            }

           if (!string.IsNullOrEmpty(assetsUrl))
            {
                var staticFilesServerConfiguration = ConfigurationManager.GetConfiguration<StaticFilesServerConfiguration>();
                staticFilesServerConfiguration.AssetBundleBaseUrl = assetsUrl;
            }

            IsExecutedOnce = true;
            // This path doesn't call Release; the Single-mode load replaces the loaded scenes.
            SceneManager.LoadScene("preloader_scene", LoadSceneMode.Single);
        }
    }
}
