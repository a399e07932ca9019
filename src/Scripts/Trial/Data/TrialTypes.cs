/*
 * Kinds of player trial: tournament, single player, top players, raffle.
 */
namespace BoardKings.Trial.Data
{
    public enum TrialTypes
    {
        Tournament,
        SinglePlayer,
        TopXPlayers,
        Raffle
    }
}
