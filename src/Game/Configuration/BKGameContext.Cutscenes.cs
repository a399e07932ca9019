/*
 * Registers the cutscene system and its bunny, time, train and camera subsystems as single shared
 * instances, along with the start and end signals of cutscene playback.
 */
using BoardKings.Cutscenes;
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.Cutscenes.Subsystems;

namespace BoardKings.Game.Configuration
{
	// The cutscenes' subsystems.
	public partial class BKGameContext
	{
		partial void BindCutscenes()
		{
			injectionBinder.Bind<ICutsceneSystem>().To<CutsceneSystem>().ToSingleton();
			// The start and end signals are singletons, so every class injected with one gets the
			// same instance.
			injectionBinder.Bind<CutsceneHasStartPlayingSignal>().ToSingleton();
			injectionBinder.Bind<CutsceneHasEndedSignal>().ToSingleton();
			injectionBinder.Bind<IBunnyCutsceneSubsystem>().To<BunnyCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ITimeCutsceneSubsystem>().To<TimeCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ITrainCutsceneSubsystem>().To<TrainCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ICameraCutsceneSubsystem>().To<CameraCutsceneSubsystem>().ToSingleton();
		}
	}
}
