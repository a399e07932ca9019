/*
 * Trial data contract covering eligibility, action info, description, the visual bundle, a
 * nullable CrmTileType and the trial state. SetupTrialTheme takes a concrete RSG Promise, whose
 * Resolve and Reject are reachable there, unlike through IPromise.
 */
using System.Collections.Generic;
using BoardKings.Building;
using BoardKings.PlayerTrial.Data;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;

using RSG;

namespace BoardKings.PlayerTrial
{
    public interface IPlayerTrialData
    {
        bool IsPlayerEligibleForTrial { get; }
        List<TournamentActionInfo> TrialActionInfo { get; }
        TournamentDescriptionData TrialDescriptionData { get; }
        ScriptableTournamentBundle TrialVisualConfiguration { get; }
        CrmTileType? TrialCrmTileType { get; }
        TrialStateType TrialState { get; }
        void SetupTrialTheme(Promise setupPromise, TournamentBundleData trialBundleData);
    }
}
