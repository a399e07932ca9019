/*
 * Leaderboard request that adds a tournament id to the fields of the base leaderboard request.
 */
using BoardKings.Game.Communication.Leaderboards;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Player;
using BoardKings.Tournament.Data;
using BoardKings.Utils.GUI;
using BoardKings.Challenge.Data;
using BoardKings.Landmarks.Data;

namespace BoardKings.Tournament.Communication
{
    public class ServerRequestTournamentLeaderboard : BaseServerRequestLeaderboard
    {
        public string TournamentId { get; set; }

    }
}
