/*
 * Loads landmark buildings asynchronously by int id and checks whether a landmark is available;
 * Initialize takes configuration, logging, landmark settings and the asset bundle service.
 */
using BoardKings.AssetBundles;
using BoardKings.Logs;
using BoardKings.LoginSettings;
using RSG;

using MideRel.Configuration.Interfaces;

namespace BoardKings.Building.BuildingLoader
{
	public interface ILandmarkProvider : IAssetGetter<ILoadedBuilding, int>
	{
		void Initialize(IConfigurationManager configurationManager, IBKLoggingService BKLoggingService, LandmarkSettings settings, IAssetBundleService assetBundleService);
		bool LandmarkAvailable(int landmarkId);
		void Reset();
	}
}
