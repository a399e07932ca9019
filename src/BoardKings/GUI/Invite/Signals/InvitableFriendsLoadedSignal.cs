/*
 * Parameterless signal announcing that invitable friends have finished loading.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Invite.Signals
{
  public class InvitableFriendsLoadedSignal : Signal
  {}
}
