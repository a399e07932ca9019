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
        // The tournament views' older names of the trial's visual bundle and action infos
        ScriptableTournamentBundle TournamentVisualConfiguration => TrialVisualConfiguration;
        List<TournamentActionInfo> TournamentActionInfo => TrialActionInfo;
    }
}
