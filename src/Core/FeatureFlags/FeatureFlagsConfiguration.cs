/*
 * Configurable set of feature switches plus one tile count. It is read through the configuration
 * manager and copied field by field into FeatureFlagsModel when that model is initialized. A flag
 * added here has no effect until Initialize copies it. Two names differ in that copy: Tutorial
 * becomes TutorialFeature and NoCashMode becomes NoCash.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.FeatureFlags
{
    public class FeatureFlagsConfiguration : IConfigurable
    {
        public bool Tutorial { get; set; }

        public bool VendingMachine { get; set; }

        public bool NoCashMode { get; set; }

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
    }
}
