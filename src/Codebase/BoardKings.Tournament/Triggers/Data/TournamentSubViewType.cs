/*
 * Tournament sub-views: info or full results.
 */
namespace BoardKings.GUI.Trial.Tournament
{
    public enum TournamentSubViewType
	{
		Info,
		FullResults
	}
}
