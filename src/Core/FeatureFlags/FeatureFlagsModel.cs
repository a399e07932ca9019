/*
 * Injectable model that exposes the feature flags to the game. After injection sets
 * ConfigurationManager, the post-construct Initialize reads FeatureFlagsConfiguration once and
 * copies its values into these settable properties. Later changes to the configuration object are
 * therefore not seen here, and runtime code can override any flag by setting it.
 * DisableStickerBook and IsAbleToClickOnBuildingToShowLandmarks have no configuration source and
 * stay false unless other code sets them.
 */
using BoardKings.Player;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.FeatureFlags
{
    public class FeatureFlagsModel : IFeatureFlagsModel
    {
        /// <summary>
        /// Set by the injector before Initialize runs, and only read there.
        /// </summary>
        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        public bool TutorialFeature { get; set; }

        public bool VendingMachine { get; set; }

        public bool NoCash { get; set; }

        public bool PreProgressionChanges { get; set; }

        public bool NoAdmin { get; set; }

        public bool PreloadingAnalytics { get; set; }

        public bool GoogleCloudAnalytics { get; set; }

        public bool MaxCamera { get; set; }

        public bool CheckConnectivityWithPing { get; set; }

        public bool FullWaitTrainTravel { get; set; }

        public bool LoadThemeImmediate { get; set; }

        /// <summary>
        /// Number of tiles that will be loaded when the player is travelling
        /// </summary>
        public int InitialLookAhead { get; set; }

        public bool WaitForInitialBuildings { get; set; }

        public bool SkipSmartPreload { get; set; }

        public bool DevEnvModeEnabled { get; set; }

        public bool DisableStickerBook { get; set; }

        public bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }

        /// <summary>
        /// Runs after injection, so ConfigurationManager is already set. If GetConfiguration
        /// returns null, the first property read below throws NullReferenceException.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            FeatureFlagsConfiguration featureFlagsConfiguration = ConfigurationManager.GetConfiguration<FeatureFlagsConfiguration>();

            TutorialFeature = featureFlagsConfiguration.Tutorial;
            VendingMachine = featureFlagsConfiguration.VendingMachine;
            NoCash = featureFlagsConfiguration.NoCashMode;
            PreProgressionChanges = featureFlagsConfiguration.PreProgressionChanges;
            NoAdmin = featureFlagsConfiguration.NoAdmin;
            PreloadingAnalytics = featureFlagsConfiguration.PreloadingAnalytics;
            GoogleCloudAnalytics = featureFlagsConfiguration.GoogleCloudAnalytics;
            MaxCamera = featureFlagsConfiguration.MaxCamera;
            CheckConnectivityWithPing = featureFlagsConfiguration.CheckConnectivityWithPing;
            FullWaitTrainTravel = featureFlagsConfiguration.FullWaitTrainTravel;
            LoadThemeImmediate = featureFlagsConfiguration.LoadThemeImmediate;
            // The only non-boolean value: a tile count, copied as is with no range check.
            InitialLookAhead = featureFlagsConfiguration.InitialLookAhead;
            WaitForInitialBuildings = featureFlagsConfiguration.WaitForInitialBuildings;
            SkipSmartPreload = featureFlagsConfiguration.SkipSmartPreload;
            DevEnvModeEnabled = featureFlagsConfiguration.DevEnvModeEnabled;
        }
    }
}
