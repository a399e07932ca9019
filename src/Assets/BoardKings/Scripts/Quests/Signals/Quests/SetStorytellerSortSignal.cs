/*
 * Parameterless Strange signal; the storyteller mediator answers it by raising its quest
 * highlight.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Quests
{
  public class SetStorytellerSortSignal : Signal
  {
  }
}
