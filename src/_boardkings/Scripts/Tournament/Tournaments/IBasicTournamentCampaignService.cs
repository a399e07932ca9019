/*
 * Read-only tournament campaign state on top of player trial data: tournament count, active and
 * completed tournament services, campaign end date, future state, visual bundle, eligibility,
 * action info list and description data.
 */
using System;
using System.Collections.Generic;
using BoardKings.PlayerTrial;
using BoardKings.Scriptables;
using BoardKings.Tournament.Data;

namespace BoardKings.Tournament
{
    public interface IBasicTournamentCampaignService : IPlayerTrialData
    {
        int TournamentCount { get; }
        TournamentService ActiveTournamentService { get; }
        TournamentService CompletedTournamentService { get; }
        DateTime CampaignEndDate { get; }
        TournamentState FutureTournamentState { get; }
        ScriptableTournamentBundle TournamentVisualConfiguration { get; }
        bool IsPlayerEligibleForTournament { get; }
        List<TournamentActionInfo> TournamentActionInfo { get; }
        TournamentDescriptionData TournamentDescriptionData { get; }
    }
}
