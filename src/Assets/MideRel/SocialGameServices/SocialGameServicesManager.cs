/*
 * Routes leaderboard, achievement and score calls to one platform-specific social service chosen
 * at construction, and maps game-level ids to per-platform ids through SocialGameServicesSettings.
 * The UI calls authenticate before opening every time. Progress and score reports authenticate at
 * most once through SingleTryToAuthenticate, which shares the _triedToSingleAuthenticate flag with
 * TryToAuthenticate. Results reach callers later through Action<bool> callbacks. A report whose id
 * cannot be mapped ends without calling its callback.
 */
using System;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;
using UnityEngine.SocialPlatforms;

namespace MideRel.SocialGameServices
{
    public class SocialGameServicesManager : ISocialGamePlatform, ISocialGameServicesManager
    {
        /// <summary>
        /// Settings are read once here. A non-null socialGamePlatform replaces the platform switch,
        /// and SetupPlatform runs on whichever instance is chosen before any other member uses it.
        /// </summary>
        public SocialGameServicesManager(IConfigurationManager configurationManager, SocialGameServiceAbstract socialGamePlatform = null)
        {
            Settings = configurationManager.GetConfiguration<SocialGameServicesSettings>();

			if (socialGamePlatform == null)
			{
				switch (TargetPlatformHelper.CurrentDeploymentPlatform)
				{
                    case TargetPlatformType.Android:
                        _socialGamePlatfom = new SocialGameServiceAndroid();
						break;
					case TargetPlatformType.iOS:
                        _socialGamePlatfom = new SocialGameServiceiOS();
						break;
					// Any deployment platform other than Android and iOS gets the editor
					// implementation.
					default:
                        _socialGamePlatfom = new SocialGameServiceEditor();
						break;
				}
			}
			else
			{
                _socialGamePlatfom = socialGamePlatform;
			}
            _socialGamePlatfom.SetupPlatform();
        }

		public SocialGameServicesSettings Settings { get; set; }
        
        public ISocialPlatform Active
        {
            get { return _socialGamePlatfom.Active; }
        }

        /// <summary>
        /// If the local user is already authenticated, the callback fires right away with true;
        /// otherwise it fires from the platform's Authenticate callback. Either way the single-try
        /// flag is then set, so later reports will not start another attempt.
        /// </summary>
        public void TryToAuthenticate(Action<bool> callback)
        {
            if (!_socialGamePlatfom.Active.localUser.authenticated)
            {
                _socialGamePlatfom.Active.localUser.Authenticate(success =>
                {
                    JellyLogger.Log("Social Authentication " + (success ? "succeeded" : "failed"), LogLevelType.Trace);
                    callback.SafeInvoke(success);
                });
            }
            else
            {
                callback.SafeInvoke(true);
            }
            _triedToSingleAuthenticate = true;
        }

        /// <summary>
        /// Authenticates only if no attempt has been made yet. If the user is already
        /// authenticated, the callback gets true. If the user is not authenticated and an attempt
        /// was already made, neither branch runs and the callback is never invoked, so the pending
        /// report is dropped.
        /// </summary>
        private void SingleTryToAuthenticate(Action<bool> callback)
        {
            if(!_socialGamePlatfom.Active.localUser.authenticated && !_triedToSingleAuthenticate)
            {
                TryToAuthenticate(callback);
            }
            else if (_socialGamePlatfom.Active.localUser.authenticated)
            {
                callback.SafeInvoke(true);
            }
        }

        /// <summary>
        /// The UI opens only after authentication succeeds; on failure nothing is shown.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            TryToAuthenticate(success =>
            {
                if (!success)
                    return;

                _socialGamePlatfom.Active.ShowLeaderboardUI();
            });
        }

        public void ShowAchievementsUI()
        {
            TryToAuthenticate(success =>
            {
                if (!success)
                    return;
                
                _socialGamePlatfom.Active.ShowAchievementsUI();
            });
        }

        /// <summary>
        /// Nothing happens, and the callback is not called, when the id has no mapping for this
        /// platform or when authentication was already tried without success.
        /// </summary>
        public void ReportProgress(string achievementId, float progress, Action<bool> callback)
        {
            var achievement = Settings.GetPlatformKey(achievementId);
            if (string.IsNullOrEmpty(achievement))
                return;

            SingleTryToAuthenticate(success =>
            {
                if (success)
                {
                    _socialGamePlatfom.Active.ReportProgress(achievement, progress, achievementSuccess =>
                    {
                        JellyLogger.Log("Social.ReportProgress for " + achievementId + "/" + achievement + " of " + progress + (achievementSuccess ? " succeeded" : " failed"), LogLevelType.Trace);
                        callback.SafeInvoke(achievementSuccess);
                    });
                }
            });
        }

        public void ReportScore(float score, string boardId, Action<bool> callback)
        {
            var board = Settings.GetPlatformKey(boardId);
            if (string.IsNullOrEmpty(board))
                return;

            SingleTryToAuthenticate(success =>
            {
                if (success)
                {
                    // The cast truncates toward zero, so a score of 12.9 is reported as 12.
                    _socialGamePlatfom.Active.ReportScore((long)score, board, scoreSuccess =>
                    {
                        JellyLogger.Log("Social.ReportScore for " + boardId + "/" + board + " of " + score + " " + (scoreSuccess ? "succeeded" : "failed"), LogLevelType.Trace);
                        callback.SafeInvoke(scoreSuccess);
                    });
                }
            });
        }

        private readonly SocialGameServiceAbstract _socialGamePlatfom;
        private bool _triedToSingleAuthenticate = false;
    }
}
