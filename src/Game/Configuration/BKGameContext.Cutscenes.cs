using BoardKings.Cutscenes.Subsystems;

namespace BoardKings.Game.Configuration
{
	// The cutscenes' subsystems.
	public partial class BKGameContext
	{
		partial void BindCutscenes()
		{
			injectionBinder.Bind<IBunnyCutsceneSubsystem>().To<BunnyCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ITimeCutsceneSubsystem>().To<TimeCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ITrainCutsceneSubsystem>().To<TrainCutsceneSubsystem>().ToSingleton();
			injectionBinder.Bind<ICameraCutsceneSubsystem>().To<CameraCutsceneSubsystem>().ToSingleton();
		}
	}
}
