/*
 * Full campaign service. It adds login data, player and data scores, integer action type codes for
 * damage and occupy, a help-shown flag and a timer event. InitializeLoginData takes login data.
 * InitializeTournament and HandleReset run as promises, and TryDisplayPrizeCollectView resolves
 * with a bool.
 */
using System;
using BoardKings.Tournament.Data;
using RSG;
using UnityEngine;

namespace BoardKings.Tournament
{
    public interface ITournamentCampaignService : IBasicTournamentCampaignService, ITrialScoreSetter
    {
        TournamentLoginData TournamentData { get; }

        event Action ActiveTournamentTimerUpdated;

        long ActiveTournamentPlayerScore { get; }
        long ActiveTournamenDataScore { get; }
        int TournamentCampaignDamageType { get; }
        int TournamentCampaignOccupyType { get; }
        bool TournamentCampaignHelpAlreadyShown { get; set; }

        void InitializeLoginData(TournamentLoginData loginData);
        IPromise InitializeTournament();
        IPromise<bool> TryDisplayPrizeCollectView();
        IPromise HandleReset(TournamentLoginData loginData);
    }
}
