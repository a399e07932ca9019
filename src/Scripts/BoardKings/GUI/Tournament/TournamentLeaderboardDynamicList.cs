/*
 * Dynamic scroll list typed to tournament leaderboard items, adding no behaviour of its own.
 */
using MideRel.UI.DynamicScrollList;

namespace BoardKings.GUI.Tournament
{
    public class TournamentLeaderboardDynamicList : BaseDynamicScrollList<TournamentLeaderboardItem>
    {}
}
