/*
 * Startup step that blocks the command sequence until the building promise stored in LoginContext
 * settles. It then starts preloading the buildings. It needs
 * StartFetchingCurrentBoardBuildingsCommand to have set that promise first.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Game.StartupSequence.Context;
using strange.extensions.command.impl;
using BoardKings.Logs;
using MideRel.Logs;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class WaitForCurrentBoardBuildingsCommand : Command
    {
        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        public override void Execute()
        {
            // Retain holds the sequence open until Release runs in
            // OnFinishedWaitingForCurrentBuildings.
            Retain();

            // A rejection, such as a timeout, is logged as a warning but still continues startup
            // the same way as success.
            LoginContext.BuildingAvailabilityPromise.Then(() => { OnFinishedWaitingForCurrentBuildings(); }).Catch(x => { ((IJellyLogger)BKLoggingService).Log("Waiting for building availability timed out", LogLevelType.Warn); OnFinishedWaitingForCurrentBuildings(); });
        }

        private void OnFinishedWaitingForCurrentBuildings()
        {
            BuildingResourceProvider.PreloadBuildings();
            // Release comes after the preload call, so the next startup command starts only once
            // preloading has been started.
            Release();
        }
    }
}
