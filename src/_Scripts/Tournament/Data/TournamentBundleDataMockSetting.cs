/*
 * Plain settings holder for a locally chosen tournament bundle's id, version and name.
 */
namespace BoardKings.Tournament.Data
{
    public class TournamentBundleDataMockSetting
    {
        public string Id { get; set; }

        public int AssetBundleVersion { get; set; }

        public string AssetBundleName { get; set; }
    }
}
