/*
 * Asks the building resource provider to make the buildings named in smart preload data available,
 * during startup. It does nothing when the SkipSmartPreload flag is set or the data has no
 * buildings. Every path reports full progress. The value returned by the wait call is not used and
 * Retain is never called, so the command finishes as soon as the request is made.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.Game.FeatureFlags;
using BoardKings.Services;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
	public class ResourcePredictPreloadCommand : Command
	{
		/// <summary>
		/// Passed to the provider as the availability wait timeout.
		/// </summary>
		private const float BUILDING_AVAILABILITY_WAIT_TIMEOUT = 15;

		[Inject]
		public ISmartResourcePreloader SmartResourcePreloader { get; private set; }

		[Inject]
		public IBuildingResourceProvider BuildingResourceProvider { get; private set; }

		[Inject]
		public IFeatureFlagsModel FeatureFlagsModel { get; private set; }

		[Inject]
		public IBKLoadingService LoadingService { get; private set; }

		public override void Execute()
		{
			if (FeatureFlagsModel.SkipSmartPreload)
			{
				LoadingService.ReportProgress<ResourcePredictPreloadCommand>(1.0f);
				return;
			}

			SmartResourceData preloadBuildingsData = SmartResourcePreloader.LoadSmartData();

			// A null result, a null list and an empty list all count as nothing to preload.
			if (preloadBuildingsData == null || preloadBuildingsData.PreloadBuildings == null || preloadBuildingsData.PreloadBuildings.Count == 0)
			{
				LoadingService.ReportProgress<ResourcePredictPreloadCommand>(1.0f);
				return;
			}

			List<BuildingData> preloadBuildings = preloadBuildingsData.PreloadBuildings;

			if (preloadBuildings != null && preloadBuildings.Count > 0)
			{
				BuildingResourceProvider.WaitForBuildingImmediateAvailability(preloadBuildings, BUILDING_AVAILABILITY_WAIT_TIMEOUT);
			}

			LoadingService.ReportProgress<ResourcePredictPreloadCommand>(1.0f);
		}
	}
}
