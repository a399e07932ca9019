/*
 * Holds the global, regional and friends leaderboards. Each list is replaced wholesale by
 * UpdateLeaderboardList with a copy sorted by score, highest first, then by OriginalName. Every
 * change is announced through LeaderboardModelUpdated with its type. The friends list drops
 * entries without a FacebookId and supports single-entry replacement. Its lookup, membership and
 * self-exclusion queries all match on FacebookId. Player places are one-based, with 0 meaning an
 * empty list or no match against a clone taken from PlayerModel.
 */
using strange.extensions.signal.impl;
using System.Collections.Generic;
using BoardKings.Player;
using MideRel.Logs;
using MideRel.Extensions;
using System.Linq;
using BoardKings.GUI.Leaderboard.Communication;
using BoardKings.Logs;

namespace BoardKings.GUI.Leaderboard
{
  public class LeaderboardModel : ILeaderboardModel
  {
    [Inject]
    public IPlayerModel PlayerModel { get; private set; }

    [Inject]
    public IBKLoggingService BKLoggingService { get; private set; }

    /// <summary>
    /// Raised with the type after every UpdateLeaderboardList call, even when the list was null or
    /// the type unrecognised, and after each friends single-item update.
    /// </summary>
    public Signal<LeaderBoardType> LeaderboardModelUpdated { get; private set; }

    public List<BasePlayer> GlobalLeaderboardList { get; set; }
    public List<BasePlayer> FriendsLeaderboardList { get; set; }
    public List<BasePlayer> RegionalLeaderboardList { get; set; }


    public LeaderboardModel()
    {
      LeaderboardModelUpdated = new Signal<LeaderBoardType>();
      // Lists start empty rather than null, so counts and lookups work before the first update.
      ClearLists();
    }

    public void ClearLists()
    {
      GlobalLeaderboardList = new List<BasePlayer>();
      FriendsLeaderboardList = new List<BasePlayer>();
      RegionalLeaderboardList = new List<BasePlayer>();
    }

    public void UpdateLeaderboardList(List<BasePlayer> newItems, LeaderBoardType leaderboardType)
    {
      SortAndTrimList(newItems, leaderboardType);
      LeaderboardModelUpdated.Dispatch(leaderboardType);
    }

    /// <summary>
    /// Ignores types other than Friends. It replaces entries with the same FacebookId but never
    /// adds a missing player, then re-sorts.
    /// </summary>
    public void UpdateSingleFriendsLeaderboardItem(BasePlayer newItem, LeaderBoardType leaderboardType)
    {
      if (leaderboardType != LeaderBoardType.Friends)
      {
        return;
      }
      UpdateItemOnFriendsList(newItem);
      SortAndTrimList(FriendsLeaderboardList, leaderboardType);
      LeaderboardModelUpdated.Dispatch(leaderboardType);
    }

    /// <summary>
    /// Returns the one-based place, or 0 when the list is empty or the player isn't found.
    /// </summary>
    public int GetFriendLeaderboardPlayerPlace()
    {
      if (FriendsLeaderboardList.IsNullOrEmpty())
      {
        return 0;
      }
      return GetPlayerPositionInLeaderboard(FriendsLeaderboardList);
    }

    public int GetGlobalLeaderboardPlayerPlace()
    {
      if (GlobalLeaderboardList.IsNullOrEmpty())
      {
        return 0;
      }
      return GetPlayerPositionInLeaderboard(GlobalLeaderboardList);
    }

    public int GetRegionalLeaderboardPlayerPlace()
    {
      if (RegionalLeaderboardList.IsNullOrEmpty())
      {
        return 0;
      }
      return GetPlayerPositionInLeaderboard(RegionalLeaderboardList);
    }

    /// <summary>
    /// Counts every entry, including the player's own if present.
    /// </summary>
    public int FriendCount
    {
      get
      {
        return FriendsLeaderboardList.Count;
      }
    }

    public bool TryGetByFacebookId(string facebookId, out BasePlayer friendBasePlayer)
    {
      foreach (BasePlayer friend in FriendsLeaderboardList)
      {
        if (friend.FacebookId == facebookId)
        {
          friendBasePlayer = friend;
          return true;
        }
      }
      friendBasePlayer = null;
      return false;
    }

    /// <summary>
    /// The filtered sequence is deferred: it covers the list instance current at this call and
    /// reads PlayerModel.FacebookId each time it is enumerated.
    /// </summary>
    public IEnumerable<BasePlayer> GetFriendsCollection(bool includeSelf = false)
    {
      if (!includeSelf)
      {
        return FriendsLeaderboardList.Where(friend => friend.FacebookId != PlayerModel.FacebookId);
      }
      return FriendsLeaderboardList;
    }

    public bool IsFriend(BasePlayer player)
    {
      // Null players and players with no FacebookId are never friends.
      if (player == null || player.FacebookId.IsNullOrEmpty())
      {
        return false;
      }

      BasePlayer foundFriend = null;
      return TryGetByFacebookId(player.FacebookId, out foundFriend);
    }

    private void UpdateItemOnFriendsList(BasePlayer item)
    {
      if (FriendsLeaderboardList.IsNullOrEmpty())
      {
        return;
      }

      for (int i = 0; i < FriendsLeaderboardList.Count; i++)
      {
        // Replaces every matching entry, not just the first.
        if (item.FacebookId == FriendsLeaderboardList[i].FacebookId)
        {
          FriendsLeaderboardList[i] = item;
        }
      }
    }

    private void SortAndTrimList(List<BasePlayer> items, LeaderBoardType leaderboardType)
    {
      // A null list, like an unrecognised type, logs an error and leaves all lists unchanged.
      if (items == null)
      {
        BKLoggingService.Log("Leaderboard added items list is null", LogLevelType.Error);
        return;
      }

      switch (leaderboardType)
      {
        case LeaderBoardType.Global:
          GlobalLeaderboardList = TrimList(new List<BasePlayer>(items));
          break;
        case LeaderBoardType.Regional:
          RegionalLeaderboardList = TrimList(new List<BasePlayer>(items));
          break;
        case LeaderBoardType.Friends:
          // Friends entries whose FacebookId is null are dropped before sorting.
          FriendsLeaderboardList = TrimList(new List<BasePlayer>(items.Where((player) => player.FacebookId != null)));
          break;
        default:
          JellyLogger.Log("Unrecognized leaderboard type !", LogLevelType.Error);
          return;
      }
    }

    private List<BasePlayer> TrimList(List<BasePlayer> items)
    {
      // Returns a new list sorted by score, highest first, with ties ordered by OriginalName
      // ascending. For example, C 50, B 80, A 80 becomes A 80, B 80, C 50.
      return items.OrderByDescending(x => x.Score).ThenBy(x => x.OriginalName).ToList();
    }

    private void AddOrUpdateSelfPlayer(List<BasePlayer> items)
    {
      BasePlayer selfPlayer = PlayerModel.GetBasePlayerClone();

      bool updated = false;
      for (int i = 0; i < items.Count; i++)
      {
        if (items[i].FacebookId == selfPlayer.FacebookId)
        {
          items[i] = selfPlayer;
          updated = true;
        }
      }

      if (!updated)
      {
        items.Add(selfPlayer);
      }
    }

    private int GetPlayerPositionInLeaderboard(List<BasePlayer> targetLeaderboard)
    {
      // Returns i + 1 for the first entry that is == to the player's clone from PlayerModel, so
      // index 2 gives place 3. It returns 0 if no entry matches.
      BasePlayer selfPlayerCopy = PlayerModel.GetBasePlayerClone();
      for (int i = 0; i < targetLeaderboard.Count; i++)
      {
        BasePlayer leaderboardPlayer = targetLeaderboard[i];
        if (leaderboardPlayer == selfPlayerCopy)
        {
          return i + 1;
        }
      }
      return 0;
    }
  }
}
