using BoardKings.GUI.Popup.Signals;
using BoardKings.Logs;
using BoardKings.Preloader.Signals;
using BoardKings.Utils.DelayDispatch;
using MideRel.Configuration.Concrete;
using MideRel.Configuration.Data;
using MideRel.Configuration.Interfaces;
using strange.extensions.context.impl;
using UnityEngine;

namespace BoardKings.Game
{
	public class BKCommonContext : MVCSContext
	{
		public BKCommonContext(MonoBehaviour contextView) : base(contextView)
		{
		}

		protected override void mapBindings()
		{
			base.mapBindings();

			if (injectionBinder.GetBinding<IConfigurationManager>() == null)
			{
				var configurationSettings = ConfigurationSettings.Instance.Data;
				configurationSettings.RefreshConfigurations();
				injectionBinder.Bind<IConfigurationManager>().ToValue(new ConfigurationManager(configurationSettings)).CrossContext();
				injectionBinder.Bind<IBKLoggingService>().To<BKLoggingService>().ToSingleton().CrossContext();
				injectionBinder.Bind<IDelayedDispatcher>().To<DelayedDispatcher>().ToSingleton().CrossContext();
				// the startup's commands show popups before and while the main scene's popup manager listens
				injectionBinder.Bind<ShowPopupSignal>().ToSingleton().CrossContext();
				injectionBinder.Bind<HidePopupSignal>().ToSingleton().CrossContext();
			}

			// One loading is shared by both scenes: the preloader shows the progress that the main scene's startup reports.
			// A loading that has completed is over, and a preloader begins one: the next start (e.g. after a logout, even one
			// during the loading) begins a fresh one, and the preloader of a loading left unfinished (kept across scenes) goes.
			if (injectionBinder.GetBinding<IBKLoadingService>() == null || injectionBinder.GetInstance<IBKLoadingService>().IsLoaded || this is Preloader.BKPreloaderContext)
			{
				foreach (var preloader in Object.FindObjectsOfType<Preloader.BKPreloaderBootstrap>())
				{
					if (preloader != (Object)contextView) Object.Destroy(preloader.gameObject);
				}
				injectionBinder.Bind<BKLoadingContext>().ToSingleton().CrossContext();
				injectionBinder.Bind<IBKLoadingService>().To<BKLoadingService>().ToSingleton().CrossContext();
				injectionBinder.Bind<LoadLoadingTipsSignal>().ToSingleton().CrossContext();
			}
		}
	}
}
