/*
 * Lists the two tournament sub-view kinds: Info and FullResults.
 */
namespace BoardKings.GUI.Tournament
{
    public enum TournamentSubViewType
    {
        Info,
        FullResults
    }
}
