/*
 * Server request to collect a tournament prize, keyed by tournament id.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Tournament.Communication
{
    public class ServerRequestCollectTournamentPrize : BaseServerRequest
    {
        
        public string TournamentId { get; set; }
    }
}
