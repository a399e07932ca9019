/*
 * Parameterless Strange signal; listeners receive no payload when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Quests.Signals
{
  public class CleanQuestsSignal : Signal
  {
  }
}
