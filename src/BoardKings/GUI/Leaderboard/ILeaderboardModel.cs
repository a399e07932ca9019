/*
 * Holds a player list for each leaderboard scope, with an update method and a signal that both
 * take the scope, plus the player's place and friend queries.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using BoardKings.Player;
using BoardKings.GUI.Leaderboard.Communication;

namespace BoardKings.GUI.Leaderboard
{
  public interface ILeaderboardModel
  {
    Signal<LeaderBoardType> LeaderboardModelUpdated { get; }

    List<BasePlayer> GlobalLeaderboardList { get; }
    List<BasePlayer> FriendsLeaderboardList { get; }
    List<BasePlayer> RegionalLeaderboardList { get; }

    void ClearLists();

    void UpdateLeaderboardList(List<BasePlayer> newItems, LeaderBoardType leaderboardType);

    int GetFriendLeaderboardPlayerPlace();

    int GetGlobalLeaderboardPlayerPlace();

    int GetRegionalLeaderboardPlayerPlace();

    /// <summary>
    /// includeSelf is false unless a caller passes true.
    /// </summary>
    IEnumerable<BasePlayer> GetFriendsCollection(bool includeSelf = false);

    bool IsFriend(BasePlayer player);
  }
}
