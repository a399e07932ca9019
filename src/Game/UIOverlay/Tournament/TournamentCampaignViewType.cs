/*
 * Lists four tournament campaign view states: Completed, PrizeCollect, Current and Future.
 */
namespace BoardKings.GUI.Tournament
{
    public enum TournamentCampaignViewType
    {
        Completed,
        PrizeCollect,
        Current,
        Future
    }
}
