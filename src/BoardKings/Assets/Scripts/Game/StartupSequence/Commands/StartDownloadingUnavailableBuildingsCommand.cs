/*
 * Starts waiting for every unique building on the current board to become available, and preloads
 * buildings once that wait resolves. The level lookahead comes from the InitialLookAhead flag on
 * the player's own board and is 0 on a remote board. When WaitForInitialBuildings is set, the
 * command is retained until the wait resolves, so the command sequence pauses until then.
 * Otherwise it finishes at once while the wait continues.
 */
using BoardKings.Board;
using BoardKings.Building;
using BoardKings.Game.FeatureFlags;
using BoardKings.Game.StartupSequence.Context;
using RSG;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class StartDownloadingUnavailableBuildingsCommand : Command
	{
		private const float BUILDING_AVAILABILITY_WAIT_TIMEOUT = 15;
		private const int BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_REMOTE_BOARD = 0;
		
		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public LoginContext LoginContext { get; private set; }

		[Inject]
		public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		public override void Execute()
		{
			if (FeatureFlagsModel.WaitForInitialBuildings)
			{
				// Retain keeps the command open after Execute returns. The matching Release is in
				// the promise callback below.
				Retain();
			}

			var buildings = BoardModel.UniqueBuildingsData;
			var levelLookAhead = BoardModel.IsOwnBoard ? FeatureFlagsModel.InitialLookAhead : BUILDING_AVAILABILITY_LEVEL_LOOKAHEAD_REMOTE_BOARD;
			var buildingPromise = BuildingResourceProvider.WaitForBuildingImmediateAvailability(buildings, BUILDING_AVAILABILITY_WAIT_TIMEOUT, levelLookAhead);
			buildingPromise.Then(() =>
				{
					if (FeatureFlagsModel.WaitForInitialBuildings)
					{
						Release();
					}
					// PreloadBuildings runs after the wait resolves, whether or not the command
					// was retained.
					BuildingResourceProvider.PreloadBuildings();
				});
		}
	}
}
