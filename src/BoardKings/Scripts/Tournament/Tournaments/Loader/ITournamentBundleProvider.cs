/*
 * String-keyed asset getter for tournament bundles, initialized with the active tournament data
 * and exposing a local-development switch.
 */
using BoardKings.AssetBundles;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;

namespace BoardKings.Tournament.Loader
{
    public interface ITournamentBundleProvider : IAssetGetter<ScriptableTournamentBundle, string>
    {
        TournamentBundleData ActiveTournament { get; }
        bool UseLocalTournamentsForDevelopment { get; }
        void Initialize(TournamentBundleData activeTournament);
    }
}
