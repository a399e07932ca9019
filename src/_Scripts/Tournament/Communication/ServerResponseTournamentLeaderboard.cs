/*
 * Tournament leaderboard reply with ranked players, time left in seconds, and the campaign that
 * TournamentService forwards through its update signal.
 */
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Player;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using System.Collections.Generic;

namespace BoardKings.Tournament.Communication
{
    public class ServerResponseTournamentLeaderboard : BaseServerResponseLeaderboard
    {
        public List<LeaderboardPlayer> Leaderboard { get;  set; }

        public int TournamentRemainingTimeInSeconds { get; set; }

        public TournamentCampaign Campaign { get; set; }
    }
}
