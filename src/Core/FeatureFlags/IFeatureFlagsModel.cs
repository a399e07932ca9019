/*
 * Feature switches for the game, with one integer among them, InitialLookAhead. Every member is a
 * read-only property except PreloadingAnalytics and GoogleCloudAnalytics, which also have setters
 * and so can be changed at runtime.
 */
namespace BoardKings.Game.FeatureFlags
{
    public interface IFeatureFlagsModel
    {
        bool TutorialFeature { get; }

        bool VendingMachine { get; }

        bool NoCash { get; }

        bool PreProgressionChanges { get; }

        bool NoAdmin { get; }

        bool PreloadingAnalytics { get; set; }

        bool GoogleCloudAnalytics { get; set; }

        bool MaxCamera { get; }

        bool CheckConnectivityWithPing { get; }

        int InitialLookAhead { get; }

        bool WaitForInitialBuildings { get; }

        bool SkipSmartPreload { get; }

        bool DevEnvModeEnabled { get; }

        bool DisableStickerBook { get; }

        bool IsAbleToClickOnBuildingToShowLandmarks { get; }
    }
}
