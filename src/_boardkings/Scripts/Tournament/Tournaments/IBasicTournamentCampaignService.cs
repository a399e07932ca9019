using System;
using BoardKings.PlayerTrial;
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
    }
}
