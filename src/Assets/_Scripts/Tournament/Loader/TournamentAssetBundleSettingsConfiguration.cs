/*
 * Configurable setting exposing the active tournament bundle data from a locally set value. Each
 * read of ActiveBundleData builds a new TournamentBundleData from LocalActiveTournament, creating
 * an empty setting first when none is set.
 */
using BoardKings.Tournament.Data;
using MideRel.Configuration.Interfaces;

namespace BoardKings.Tournament.Loader
{
    public class TournamentAssetBundleSettingsConfiguration : IConfigurable
    {
        private TournamentBundleData _bundleData;

        public TournamentBundleDataMockSetting LocalActiveTournament { get; set; }

        public TournamentBundleData ActiveBundleData
        {
            get
            {
                if (LocalActiveTournament == null)
                {
                    LocalActiveTournament = new TournamentBundleDataMockSetting();
                }

                // A fresh object per read, so changes to the returned data do not reach
                // LocalActiveTournament.
                return new TournamentBundleData
                    { Id = LocalActiveTournament.Id, AssetBundleName = LocalActiveTournament.AssetBundleName, AssetBundleVersion = LocalActiveTournament.AssetBundleVersion };
            }
        }

    }


}
