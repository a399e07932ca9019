/*
 * Signal carrying one leaderboard's player list together with its leaderboard type.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using BoardKings.Player;

namespace BoardKings.GUI.Leaderboard.Communication.Signals
{
  public class ResponseLeaderboardSignal : Signal<List<BasePlayer>, LeaderBoardType>
  {}
}
