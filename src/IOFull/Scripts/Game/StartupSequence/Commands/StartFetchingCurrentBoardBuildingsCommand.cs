/*
 * Startup step that begins waiting for the current board's building resources and stores the
 * promise in the shared LoginContext. The command does not wait for that promise itself.
 * WaitForCurrentBoardBuildingsCommand later reads the same promise, so this command must run
 * first.
 */
using System.Linq;
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Game.StartupSequence.Context;
using MideRel.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class StartFetchingCurrentBoardBuildingsCommand : Command
    {
        private const float BUILDING_AVAILABILITY_WAIT_TIMEOUT = 15.0f;
        /// <summary>
        /// The own board asks for one level ahead of each building. A remote board asks for none.
        /// </summary>
        private const int BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_OWN_BOARD = 1;
        private const int BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_REMOTE_BOARD = 0;

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

        [Inject]
        public LoginContext LoginContext { get; private set; }

        public override void Execute()
        {
            // The query is deferred, so the tiles are read when the provider enumerates them, not
            // on this line.
            var buildingModulesToLoad = BoardModel.BuildingTiles
                .Select(x => x.BuildingData);
            var levelLookahead = BoardModel.IsOwnBoard ? BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_OWN_BOARD : BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_REMOTE_BOARD;
            // The shared promise is settled by the provider within the 15-second timeout.
            LoginContext.BuildingAvailabilityPromise = BuildingResourceProvider.WaitForBuildingImmediateAvailability(buildingModulesToLoad, BUILDING_AVAILABILITY_WAIT_TIMEOUT, levelLookahead);
        }
    }
}
