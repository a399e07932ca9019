/*
 * Signal carrying full Facebook user data to start loading invitable friends.
 */
using strange.extensions.signal.impl;
using BoardKings.External.Facebook.Data;

namespace BoardKings.GUI.Invite.Signals
{
  public class LoadInvitableFriendsSignal : Signal<FacebookFullUserData>
  {}
}
