/*
 * Lists four trial kinds; the enum values follow declaration order, starting from zero.
 */
namespace BoardKings.Challenge.Data
{
    public enum TrialTypes
    {
        Tournament,
        SinglePlayer,
        TopXPlayers,
        Raffle
    }
}
