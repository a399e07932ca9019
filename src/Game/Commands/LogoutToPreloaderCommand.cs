/*
 * Returns to the preloader scene. It flushes analytics, waits half a second, optionally logs out
 * of Facebook, then records the next session type and loads the preloader as the single scene.
 */
using BoardKings.Game.Signals;
using BoardKings.Analytics;
using BoardKings.External.Facebook;
using strange.extensions.command.impl;
using BoardKings.Utils.DelayDispatch;
using UnityEngine.SceneManagement;

namespace BoardKings.Game.Commands
{
	public class LogoutToPreloaderCommand : Command
	{
		private const string PRELOADER_SCENE_NAME = "preloader_scene";
		private const float DELAY_BEFORE_RELOGOUT = 0.5f;
		
		[Inject]
		public LogoutToPreloaderData ParamLogoutToPreloaderData { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		[Inject]
		public IDelayedDispatcher DelayedDispatcher { get; private set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; private set; }

		public override void Execute()
		{
			BKAnalyticsManager.Flush();
			DelayedDispatcher.Dispatch(ProcessReload, DELAY_BEFORE_RELOGOUT);
		}

		private void ProcessReload()
		{
			if (ParamLogoutToPreloaderData.LogOutFacebook && BKFacebookService.IsLoggedIn)
			{
				// Finally runs the reload whether the logout succeeds or fails, so a Facebook
				// error does not block the return to the preloader.
				BKFacebookService.Logout().Finally(PerfromReload);
				return;
			}

			PerfromReload();
		}

		private void PerfromReload()
		{
			// The session type is stored both in memory and through PreloaderUtils, so the
			// preloader can pick it up.
			BKLogoutContext.SetNextSessionType(ParamLogoutToPreloaderData.SessionType);
			PreloaderUtils.SaveLastUsedSessionType(ParamLogoutToPreloaderData.SessionType);
			SceneManager.LoadScene(PRELOADER_SCENE_NAME, LoadSceneMode.Single);
		}
	}
}
