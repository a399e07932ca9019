/*
 * Server request for the prize list of the tournament with this id.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Tournament.Communication
{
    public class ServerRequestTournamentPrizes : BaseServerRequest
    {
        public string TournamentId { get; set; }
    }
}
