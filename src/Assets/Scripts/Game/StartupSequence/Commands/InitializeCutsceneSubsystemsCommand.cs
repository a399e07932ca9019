/*
 * Startup step that initializes the train, bunny, camera and time cutscene subsystems in that
 * order. The command never retains itself, so it counts as finished as soon as Execute returns,
 * without waiting on any asynchronous work the subsystems start.
 */
using BoardKings.Cutscenes.Subsystems;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class InitializeCutsceneSubsystemsCommand : Command
    {
        [Inject]
        public ITrainCutsceneSubsystem TrainCutsceneSubsystem { get; private set; }
        
        [Inject]
        public IBunnyCutsceneSubsystem BunnyCutsceneSubsystem { get; private set; }
        
        [Inject]
        public ICameraCutsceneSubsystem CameraCutsceneSubsystem { get; private set; }
        
        [Inject]
        public ITimeCutsceneSubsystem TimeCutsceneSubsystem { get; private set; }

        public override void Execute()
        {
            TrainCutsceneSubsystem.Initialize();
            BunnyCutsceneSubsystem.Initialize();
            CameraCutsceneSubsystem.Initialize();
            TimeCutsceneSubsystem.Initialize();
        }
    }
}
