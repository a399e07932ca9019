/*
 * Tournament campaign view states: completed, prize collect, current and future.
 */
namespace BoardKings.GUI.Trial.Tournament
{
    public enum TournamentCampaignViewType
	{
		Completed,
		PrizeCollect,
		Current,
		Future
	}
}
