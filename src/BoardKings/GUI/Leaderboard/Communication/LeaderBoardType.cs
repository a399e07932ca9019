/*
 * Leaderboard scopes: global, regional and friends, each with its own list.
 */
namespace BoardKings.GUI.Leaderboard.Communication
{
  public enum LeaderBoardType
  {
    Global,
    Regional,
    Friends
  }
}
