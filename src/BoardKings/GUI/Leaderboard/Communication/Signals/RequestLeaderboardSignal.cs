/*
 * Parameterless signal that triggers requesting the leaderboards.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Leaderboard.Communication.Signals
{
  public class RequestLeaderboardSignal : Signal
  {}
}
