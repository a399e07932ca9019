/*
 * Configurable flags, one per content type, choosing whether themes, landmarks, layouts,
 * tournaments, platformers or stickers use local data during development. Each flag defaults to
 * false.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.AssetBundles
{
    public class AssetBundleConfiguration : IConfigurable
    {
        public bool UseLocalThemesForDevelopment { get; set; }
        public bool UseLocalLandmarksForDevelopment { get; set; }
        public bool UseLocalLayoutsForDevelopment { get; set; }
        public bool UseLocalTournamentsForDevelopment { get; set; }
        public bool UseLocalPlatformersForDevelopment { get; set; }
        public bool UseLocalStickersForDevelopment { get; set; }
    }
}
