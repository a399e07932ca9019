/*
 * Data the mediator passes to SetUpView: the player's leaderboard row, the prize, the tournament
 * name and the eligibility and claimed flags.
 */
using BoardKings.Player;
using BoardKings.PlayerTrial.Data;

namespace BoardKings.GUI.Tournament
{
    public class TournamentPrizeCollectViewData
    {
        public TrialPrize Prize { get; set; }
        public LeaderboardPlayer Player { get; set; }
        public string TournamentName { get; set; }
        public bool IsEligable { get; set; }
        public bool PrizeClaimed { get; set; }
    }
}
