/*
 * Contract for checking whether a landmark building exists for an integer id and loading it
 * asynchronously through an RSG promise.
 */
using BoardKings.LoginSettings;
using MideRel.Configuration.Interfaces;
using BoardKings.Logs;
using RSG;

namespace BoardKings.Building.BuildingLoader {
    public interface ILandmarkLoader {
        void Initialize(IConfigurationManager configurationManager, IBKLoggingService BKLoggingService, LandmarkSettings settings);

        bool LandmarkAvailable(int landmarkId);
        IPromise<ILoadedBuilding> LoadLandmark(int landmarkId);

        void Reset();
    }
}
