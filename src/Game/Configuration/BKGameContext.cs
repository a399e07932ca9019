using BoardKings.Game.DisplayManager;
using BoardKings.Game.FeatureFlags;
using BoardKings.GameSettings;
using BoardKings.Services;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.Game.Configuration
{
	// The main scene's context. Its startup sequence (StartSignal and its commands, and Launch) is in BKGameContext.Startup.cs.
	public partial class BKGameContext : BKCommonContext
	{
		public BKGameContext(MonoBehaviour contextView) : base(contextView)
		{
		}

		private GameObject Root
		{
			get { return ((MonoBehaviour)contextView).gameObject; }
		}

		protected override void mapBindings()
		{
			base.mapBindings();
			BindModels();
			BindServices();
			BindSignals();
			BindCommands();
			BindMediators();
			BindStartupSequence();
		}

		partial void BindStartupSequence();

		private void BindModels()
		{
			injectionBinder.Bind<IFeatureFlagsModel>().To<FeatureFlagsModel>().ToSingleton();
		}

		private void BindServices()
		{
			injectionBinder.Bind<IDisplayManager>().To<DisplayManager.DisplayManager>().ToSingleton();
			injectionBinder.Bind<IServerTimeTranslator>().To<ServerTimeTranslator>().ToSingleton();
			injectionBinder.Bind<ITimerRunner>().ToValue(Root.AddComponent<TimerRunner>());
			injectionBinder.Bind<IWelcomePopupManager>().To<WelcomePopupManager>().ToSingleton();
			injectionBinder.Bind<IBKEventService>().To<BKEventService>().ToSingleton();
			injectionBinder.Bind<IStoreUrlUtility>().To<StoreUrlUtility>().ToSingleton();
			injectionBinder.Bind<ICanvasScreenManager>().ToValue(Root.GetComponentInChildren<CanvasScreenManager>(true));
		}

		private void BindSignals()
		{
			injectionBinder.Bind<InitUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<OpenUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<CloseUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<DestroyUIPanelSignal>().ToSingleton();
			injectionBinder.Bind<UIPanelOpenedSignal>().ToSingleton();
			injectionBinder.Bind<UIPanelClosedSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationBackSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationFocusSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationPauseSignal>().ToSingleton();
			injectionBinder.Bind<ApplicationQuitSignal>().ToSingleton();
			injectionBinder.Bind<ContextBeingDestroyedSignal>().ToSingleton();
		}

		private void BindCommands()
		{
		}

		private void BindMediators()
		{
		}
	}
}
